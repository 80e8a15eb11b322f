/*
 * Bomb-carrying enemy, walking or winged, whose explosion adds a big blast, a mission report and
 * particles chosen by whether it is a ground enemy.
 */
using UnityEngine;

public class EnemyExploder : BasicEnemy
{
	private tk2dSpriteAnimator wings;

	public EnemyExploder()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (!this.isGroundEnemy)
		{
			// Only flying variants look up a wing animator; ground ones leave wings null and never
			// use it.
			this.wings = this.trans.Find("inside/wing").GetComponent<tk2dSpriteAnimator>();
		}
	}

	public override void OnInstantiate()
	{
		if (!this.isGroundEnemy)
		{
			this.wings.Play("fly");
		}
		base.OnInstantiate();
	}

	protected override void explode(bool OnDoor = false)
	{
		AudioController.Play("BB3_SFX_Bomb_Squash");
		GameObject gameObject = Puppet.instantiate("MainCharEffects/ExplosionBig", base.transform.position + new Vector3(0f, 0f, -30f), null);
		gameObject.GetComponent<Explosion>().init2(1f);
		if (!this.isGroundEnemy)
		{
			MissionMaster2.Call("jellyRogerFlyingKilled");
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/explosiveFlyingPart", 0f, 0f, -9f, 32f + GummyStats.airExplosiveVertical, false, 0f);
		}
		else
		{
			MissionMaster2.Call("jellyRogerKilled");
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/explosiveWalkerPart", 0f, 0f, -9f, 26f + GummyStats.explosiveVertical, false, 0f);
		}
		if (this.specialEffect == SpecialEnemyType.airExplosive)
		{
			// Air-explosive bombs spread from offset 25, or from -20 when the explosion happens on
			// a door.
			float num = (float)((!OnDoor) ? 25 : -20);
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/BombParticle", num, 0f, num, 125f, false, 0f);
		}
		base.explode(OnDoor);
	}
}
