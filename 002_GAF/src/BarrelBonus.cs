/*
 * Drives a spinning barrel that scrolls left with the world, bounces on the floor and smashes
 * enemies it touches. OnInstantiate resets its flags, listens for the UnfreezeBarrelY,
 * LaunchFromBarrel and UnBarrel events, and registers update for motion, bounces, spin and
 * collisions, plus update2 for gravity and horizontal easing. The launched and landed flags, set
 * by those events and by the first bounce, choose which gravity rule update2 applies. The barrel
 * goes back to its pool once it passes x -1000, explodes or finishes its state.
 */
using System;
using UnityEngine;

public class BarrelBonus : BasicSimpleEntity
{
	/// <summary>
	/// Spin in degrees per update around z; each floor bounce reverses it and multiplies it by 1.5.
	/// </summary>
	public float vR;

	private bool launched;

	public bool launched2;

	public bool lastBarrel;

	private bool landed;

	public BarrelBonus()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public override void update()
	{
		base.update();
		this.x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;
		// Floor bounce, only while falling. vX 20 becomes 20*0.9-25 = -7, while vX 5 would give
		// -20.5 and is capped at -10. With vY -30 and a roll of 10 (integer range -5..24), vY
		// becomes |-20|*0.7 = 14 on the first landing and uses 0.8 after that.
		if (base.y < -570f && this.vY < 0f)
		{
			this.y = -570f;
			this.vX *= 0.9f;
			this.vX -= 25f;
			if (this.vX < -10f)
			{
				this.vX = -10f;
			}
			this.vR *= -1.5f;
			this.vY += (float)UnityEngine.Random.Range(-5, 25);
			if (!this.landed)
			{
				this.vY = Mathf.Abs(this.vY) * 0.7f;
			}
			else
			{
				this.vY = Mathf.Abs(this.vY) * 0.8f;
			}
			this.landed = true;
		}
		if (base.x <= -1000f)
		{
			this.GetDestroyed();
		}
		this.myTrans.Rotate(new Vector3(0f, 0f, this.vR));
		this.col.CheckCollisions();
	}

	private void update2()
	{
		if (!this.landed)
		{
			this.vY -= 0.4f;
			if (this.vY < 0f)
			{
				this.vY *= 0.98f;
			}
		}
		else
		{
			this.vY--;
		}
		if (this.launched)
		{
			this.vY = 0f;
		}
		if (!this.launched && !this.landed)
		{
			// Moves vX a 25th of the way toward the main character's speed: vX 0 with speed 25
			// becomes 1.
			this.vX += (this.vX * 24f + MainChar.instance.generalSpeed) / 25f - this.vX;
		}
	}

	public void GetDestroyed()
	{
		this.pup.Pool();
	}

	public override void OnInstantiate()
	{
		this.pup.Listen("UnfreezeBarrelY", new Action(this.onUnfreezeBarrelY));
		this.pup.Listen("LaunchFromBarrel", new Action(this.onLaunch));
		this.pup.Listen("UnBarrel", new Action(this.onUnBarrel));
		this.launched2 = false;
		this.landed = false;
		this.lastBarrel = false;
		this.launched = false;
		this.col.enabled = false;
		this.pup.WaitToDo(delegate()
		{
			this.col.enabled = true;
		}, 15, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
		base.OnInstantiate();
		this.pup.SetUpdate(null, "mainUpdate", UpdatePhase.UPDATE_FIRST, 0);
		this.pup.SetUpdate(new Action(this.update), "mainUpdateBARREL", UpdatePhase.LATE_INTERVAL_AFTER_TIMESCALED, 2);
		this.pup.SetUpdate(new Action(this.update2), "mainUpdateBARREL2", UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 2);
	}

	private void onUnBarrel()
	{
		this.landed = true;
	}

	private void onLaunch()
	{
		this.launched = true;
	}

	private void onUnfreezeBarrelY()
	{
		this.launched = false;
	}

	private void OnFinishState()
	{
		this.GetDestroyed();
	}

	private void OnPool()
	{
		base.GetComponent<Renderer>().enabled = true;
	}

	public void dieForNothing()
	{
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/BarrelSinglePart", 0f, 0f, 0f, 0f, true, 0f);
		GameObject gameObject = Puppet.instantiate("MainCharEffects/ExplosionBig", base.transform.position + new Vector3(0f, 0f, -30f), null);
		gameObject.GetComponent<Explosion>().init2(1f);
		this.GetDestroyed();
	}

	protected override void Attack(Base colliding, string colIdentity)
	{
		if (colliding is BasicEnemy)
		{
			BasicEnemy basicEnemy = (BasicEnemy)colliding;
			basicEnemy.dieForNothing2();
		}
		if (colliding is EnemyVictim)
		{
			EnemyVictim enemyVictim = (EnemyVictim)colliding;
			enemyVictim.die(false, true, false);
		}
		base.Attack(colliding, colIdentity);
	}
}
