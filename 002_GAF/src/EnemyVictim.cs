/*
 * A knocked-off enemy body that flies, tumbles and bursts into a colored splurt. StartInBall
 * copies looks from an enemy and holds it still, and SendFlying or Start2 throw it and register
 * update for scrolling and spin plus updateF for gravity and drag. die spawns the splurts, plays a
 * squash sound and pools the body. The collider and boostUp switch on only after delays, so a
 * freshly thrown body can neither hit the floor nor boost the main character at once.
 */
using System;
using UnityEngine;

public class EnemyVictim : BasicSimpleEntity
{
	/// <summary>
	/// Whether GetSmashed also boosts the main character; cleared by StartInBall, set on spawn and
	/// 12 WaitToDo steps after SendFlying.
	/// </summary>
	private bool boostUp;

	public Color splurtColor;

	private FakeCollider col;

	private int vR;

	/// <summary>
	/// Set by Start2 so OnInstantiate keeps the update Start2 registered instead of clearing it.
	/// </summary>
	private bool starting2;

	public int enemyPriority;

	/// <summary>
	/// Pool path RevertToEnemy spawns from: copied from the source enemy, or fixed to the basic
	/// enemy by Start2.
	/// </summary>
	private string enemPoolPath;

	public EnemyVictim()
	{
	}

	protected override void Awake()
	{
		this.col = base.GetComponent<FakeCollider>();
		base.Awake();
	}

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		this.boostUp = true;
		this.col.enabled = false;
		if (!this.starting2)
		{
			this.pup.SetUpdate(null, "mainUpdate", UpdatePhase.UPDATE_FIRST, 0);
		}
	}

	internal void StartInBall(BasicEnemy enem = null)
	{
		if (enem == null)
		{
			this.pup.SetUpdate(null, "mainUpdate", UpdatePhase.UPDATE_FIRST, 0);
			this.starting2 = false;
			this.col.enabled = false;
			return;
		}
		this.enemPoolPath = enem.GetComponent<Puppet>().poolPath;
		this.starting2 = false;
		this.enemyPriority = enem.priority;
		tk2dSprite component = enem.GetComponent<tk2dSprite>();
		if (component)
		{
			this.spr.color = component.color;
		}
		this.splurtColor = enem.splurtColor;
		this.pup.SetUpdate(null, "mainUpdate", UpdatePhase.UPDATE_FIRST, 0);
		this.col.enabled = false;
		this.boostUp = false;
	}

	public void Start2(bool onDoor = false, bool barrel = false, bool pogo = false)
	{
		this.starting2 = true;
		this.col.enabled = false;
		this.SendFlying();
		// These values replace the ones SendFlying just set; barrel wins over pogo when both are
		// true.
		this.vX = GameHelper.instance.generalSpeed + (float)UnityEngine.Random.Range(-2, 30);
		this.vY = (float)UnityEngine.Random.Range(15, 45);
		this.vR = UnityEngine.Random.Range(-7, 7);
		if (barrel)
		{
			this.vX = GameHelper.instance.generalSpeed + (float)UnityEngine.Random.Range(15, 25);
			this.vY = (float)UnityEngine.Random.Range(25, 35);
		}
		else if (pogo)
		{
			this.vX = GameHelper.instance.generalSpeed + (float)UnityEngine.Random.Range(5, 9);
			this.vY = (float)UnityEngine.Random.Range(11, 17);
		}
		this.enemPoolPath = "enemies/01_base/basic1";
		if (onDoor)
		{
			this.die(true, false, false);
		}
		else
		{
			this.pup.SetUpdate(new Action(this.update), "mainUpdate", UpdatePhase.UPDATE_FIRST, 0);
		}
	}

	internal void SendFlying()
	{
		this.col.enabled = false;
		// Integer ranges exclude the max: x offset -12..57 on top of the world speed, y offset
		// -18..33 on top of the main character's vY.
		Vector2 vector = new Vector3((float)UnityEngine.Random.Range(-12, 58), (float)UnityEngine.Random.Range(-18, 34));
		this.vY = MainChar.instance.vY + vector.y;
		this.vR = UnityEngine.Random.Range(-3, 3);
		this.vX = GameHelper.instance.generalSpeed + vector.x;
		this.pup.SetUpdate(new Action(this.update), "mainUpdate", UpdatePhase.UPDATE_FIRST, 0);
		this.pup.SetUpdate(new Action(this.updateF), "mainUpdate2", UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
		this.pup.WaitToDo(delegate()
		{
			this.col.enabled = true;
		}, 10, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
		this.pup.WaitToDo(delegate()
		{
			this.boostUp = true;
		}, 12, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
	}

	private void updateF()
	{
		// Gravity is stronger while rising (0.85) than while falling (0.7); vX loses 0.3 only
		// while above 0.3, so it settles near zero and does not reverse.
		if (this.vY > 0f)
		{
			this.vY -= 0.85f;
		}
		else
		{
			this.vY -= 0.7f;
		}
		if (this.vX > 0.3f)
		{
			this.vX -= 0.3f;
		}
	}

	public override void update()
	{
		base.update();
		this.x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;
		// The floor only counts once the delayed collider is on.
		if (base.y < -575f && this.col.enabled)
		{
			this.vY = Mathf.Abs(this.vY * 0.35f);
			this.vX *= 0.88f;
			this.die(false, false, false);
		}
		if (base.x <= -1000f)
		{
			this.pup.Pool();
		}
		base.transform.Rotate(0f, 0f, (float)this.vR);
	}

	internal void GetSmashed()
	{
		this.die(false, false, true);
		if (this.boostUp)
		{
			MainChar.instance.receiveVerticalBoost(2f, 12f, false, false, 0.2f);
			MainChar.instance.receiveHorizontalBoost(1f, 0.5f, false);
			MainChar.instance.receiveStompBoost(0.1f);
		}
	}

	public void die(bool onDoor = false, bool exploded = false, bool onChar = false)
	{
		ParticleSystem particleSystem;
		if (onDoor)
		{
			// Door deaths far from the main character (more than 800 apart vertically, or the main
			// character over 200 ahead) pool silently with no effects.
			if (Mathf.Abs(base.y - MainChar.instance.y) > 800f || MainChar.instance.x > base.x + 200f)
			{
				this.pup.Pool();
				return;
			}
			particleSystem = Puppet.instantiate("MainCharEffects/EnemySplurtDoor", base.transform.position + new Vector3(0f, 10f, 20f), null).GetComponent<ParticleSystem>();
			ParticleSystem.CollisionModule collision = particleSystem.collision;
			collision.bounce = new ParticleSystem.MinMaxCurve(0.8f);
			collision.dampen = new ParticleSystem.MinMaxCurve(0.1f);
			// The captured collision module switches from bouncy to damped after 25 WaitToDo
			// steps.
			particleSystem.GetComponent<Puppet>().WaitToDo(delegate()
			{
				collision.bounce = new ParticleSystem.MinMaxCurve(0.1f);
				collision.dampen = new ParticleSystem.MinMaxCurve(0.8f);
			}, 25, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
		}
		else
		{
			particleSystem = Puppet.instantiate("MainCharEffects/EnemyExplosionSplurt", base.transform.position + new Vector3(0f, 10f, 20f), null).GetComponent<ParticleSystem>();
		}
		// Multiplying by (1,1,1,0.8) keeps the RGB and scales alpha to 80%.
		particleSystem.startColor = this.splurtColor * new Color(1f, 1f, 1f, 0.8f);
		AudioObject audioObject = AudioController.Play("gummy_squash");
		if (audioObject != null)
		{
			// Full volume up to 1200 units away, fading to silence at 2400; at 1800 the factor is
			// 0.5.
			audioObject.volume *= Mathf.Clamp01(2f - (base.transform.position - MainChar.instance.transform.position).magnitude / 1200f);
		}
		particleSystem.transform.parent = base.transform.parent;
		if (onDoor)
		{
			particleSystem.GetComponent<EnemySplurt>().vX = 0f;
		}
		else if (MainChar.instance.touchedEnemy == this)
		{
			MainChar.instance.SplurtMe(particleSystem.startColor, particleSystem.transform.position);
		}
		if (exploded)
		{
			particleSystem = Puppet.instantiate("MainCharEffects/EnemyExplosionSplurt", base.transform.position + new Vector3(0f, 10f, 20f), null).GetComponent<ParticleSystem>();
			particleSystem.startColor = this.splurtColor * new Color(1f, 1f, 1f, 0.8f);
			particleSystem.transform.parent = base.transform.parent;
		}
		if (onChar)
		{
			MissionMaster2.Call("gummyVictimKilled");
			// Uses whichever splurt was made last, which is the extra explosion splurt when
			// exploded is also set.
			MainChar.instance.SplurtMe(particleSystem.startColor, particleSystem.transform.position);
		}
		this.pup.Pool();
	}

	internal BasicEnemy RevertToEnemy(bool forHook = false)
	{
		// Builds the enemy at the sprite's position with this body's rotation and tint, then pools
		// this body.
		BasicEnemy component = Puppet.instantiate(this.enemPoolPath, null).GetComponent<BasicEnemy>();
		component.transform.position = this.spr.transform.position;
		component.transform.rotation = base.transform.rotation;
		if (forHook)
		{
			component.getHooked();
		}
		tk2dSprite tk2dSprite = component.GetComponentInChildren<tk2dSprite>();
		if (tk2dSprite != null)
		{
			tk2dSprite.color = this.spr.color;
		}
		this.pup.Pool();
		return component;
	}
}
