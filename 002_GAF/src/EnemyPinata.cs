/*
 * Advertisement-type enemy that surges forward with a decaying extra speed vX2, drifts toward the
 * main character's height, and is exposed through the static inst until pooled.
 */
using System;
using UnityEngine;

public class EnemyPinata : BasicEnemy
{
	private ParticleSystem pinataParticles;

	private float vX2;

	public static BasicEnemy inst;

	public EnemyPinata()
	{
	}

	protected override void Awake()
	{
		this.specialEffect = SpecialEnemyType.advertisement;
		base.Awake();
	}

	public override void OnInstantiate()
	{
		EnemyPinata.inst = this;
		this.pinataParticles = this.trans.FindChild("pinataParticler").GetComponent<ParticleSystem>();
		this.pup.SetUpdate(new Action(this.SomehowFollowMainChar), "FollowMCSomehow", UpdatePhase.UPDATE_FIRST, 0);
		if (SaveObject.Get<KongStats>().sp)
		{
			base.transform.FindChild("pinataPower").GetComponent<Renderer>().enabled = true;
		}
		else
		{
			base.transform.FindChild("pinataPower").GetComponent<Renderer>().enabled = false;
		}
		base.OnInstantiate();
	}

	public override void init2(float percentOne)
	{
		base.init2(percentOne);
		// Extra speed starts 2 above the gap between the main character's speed and this enemy's
		// vX.
		this.vX2 = MainChar.instance.generalSpeed - this.vX + 2f;
	}

	public override void update()
	{
		base.update();
		this.x += this.vX2 * GameHelper.timeTimeScale;
		float num = this.vX2;
		// vX2 10 becomes (10-0.5)*1.03 = 9.785; at 30 the product 30.385 is capped to 29.98, so
		// each update loses at least 0.02, and it never drops below 0.
		this.vX2 -= 0.5f;
		this.vX2 *= 1.03f;
		this.vX2 = Mathf.Min(num - 0.02f, this.vX2);
		if (this.vX2 < 0f)
		{
			this.vX2 = 0f;
		}
		if (this.vX + this.vX2 > GameHelper.instance.generalSpeed - 5f)
		{
			this.targetVXInScreen += 0.2f;
			this.vX -= 0.2f;
		}
	}

	private void SomehowFollowMainChar()
	{
		this.y = Mathf.Clamp(Mathf.Lerp(this.y, MainChar.instance.y, 0.005f), -225f, 3000f);
	}

	private void OnPool()
	{
		EnemyPinata.inst = null;
	}
}
