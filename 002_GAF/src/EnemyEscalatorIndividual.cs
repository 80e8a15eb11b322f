/*
 * One enemy of a group that moves with its leftMost member, picks a random costume, and reports a
 * miss when pooled without being caught.
 */
using System;
using DG.Tweening;

public class EnemyEscalatorIndividual : BasicEnemy
{
	public BasicEnemy leftMost;

	public EnemyEscalatorIndividual()
	{
	}

	public override void OnInstantiate()
	{
		base.OnInstantiate();
	}

	protected override bool ultimateCheckIfOutInAdvance()
	{
		// Counted as out early once it outruns the world speed while the group's leftmost member
		// is past x 4000.
		return this.vX > GameHelper.instance.generalSpeed && this.leftMost.transform.position.x > 4000f;
	}

	public override void init2(float percentOne)
	{
		base.init2(percentOne);
		// Truncating Random.value*3 gives costume 0, 1 or 2 (3 only when the value is exactly 1);
		// the animation named by that number is played through WaitToDo with a count of 1.
		this.goodPoliceCostume = (int)(UnityEngine.Random.value * 3f);
		this.pup.WaitToDo(() => this.anim.Play(this.goodPoliceCostume.ToString()), 1, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
	}

	public override void update()
	{
		base.update();
		if (this.leftMost != this && !this.leftMost.isDead)
		{
			this.vX = this.leftMost.vX;
			this.targetVXInScreen = this.leftMost.targetVXInScreen;
		}
	}

	public override void die()
	{
		this.vY = MainChar.instance.vY;
		this.caught2 = true;
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/StompRegenPart_0" + this.goodPoliceCostume, 0f, 0f, 6f, -16f, false, 0f);
		base.die();
	}

	private void OnPool()
	{
		if (!this.caught2)
		{
			MissionMaster2.Call("wannabearMissed");
		}
	}

	public override void dieForNothing()
	{
		base.dieForNothing();
	}
}
