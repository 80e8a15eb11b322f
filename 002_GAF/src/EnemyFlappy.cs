/*
 * Flappy-type enemy whose sparkle particle container is hidden while pooled and switched on
 * through WaitToDo one step after each spawn.
 */
using UnityEngine;

public class EnemyFlappy : BasicEnemy
{
	private GameObject wizParticlesCont;

	public EnemyFlappy()
	{
	}

	protected override void Awake()
	{
		// Set before base.Awake so the type is already in place when the base runs.
		this.specialEffect = SpecialEnemyType.flappy;
		this.wizParticlesCont = this.trans.FindChild("sparkleWizardParticler").gameObject;
		this.wizParticlesCont.SetActive(false);
		base.Awake();
	}

	public override void OnInstantiate()
	{
		this.wizParticlesCont.SetActive(false);
		this.pup.WaitToDo(delegate()
		{
			this.wizParticlesCont.SetActive(true);
		}, 1, "WaitTillParticlesWizStart", UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
		base.OnInstantiate();
	}

	private void OnPool()
	{
		this.wizParticlesCont.SetActive(false);
	}
}
