/*
 * Pogo variant that hops in place: its ground is where init2 found it, it falls by 1 per update,
 * and it jumps again 5 WaitToDo steps after each landing.
 */
using System;
using UnityEngine;

public class EnemyHotPepper : EnemyPogo
{
	private float groundLevel;

	public EnemyHotPepper()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		this.isGroundEnemy = true;
	}

	public override void init2(float percentOne)
	{
		this.isGroundEnemy = false;
		// Read before EnemyPogo.init2 lifts the transform by 80 (60 more with a balloon), so the
		// ground stays at the spawn height.
		this.groundLevel = this.y;
		base.init2(percentOne);
	}

	public override void OnInstantiate()
	{
		this.isGroundEnemy = true;
		base.OnInstantiate();
	}

	protected override void myUpdate()
	{
		if (base.y <= this.groundLevel && this.vY <= 0f)
		{
			this.vY = 0f;
			this.y = this.groundLevel;
			this.x -= 5f;
			if (!this.isGroundEnemy)
			{
				this.isGroundEnemy = true;
				this.pup.WaitToDo(new Action(this.jump), 5, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
			}
		}
		else
		{
			this.vY -= 1f;
			this.x += 3f;
		}
	}

	private void jump()
	{
		this.isGroundEnemy = false;
		this.vY = UnityEngine.Random.value * 6f + 20f;
	}

	private void OnPool()
	{
		this.isGroundEnemy = true;
	}
}
