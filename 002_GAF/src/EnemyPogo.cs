/*
 * Hopping ground enemy that jumps with either a punching glove or a squashing balloon. Awake picks
 * the variant by looking for a punchGlove child, and init2 lifts the spawn and fixes groundLevel.
 * myUpdate, run from both update and updateEscape, applies gravity, snaps to the ground and queues
 * the next jump. The isGroundEnemy flag is cleared in init2 and on each jump, set on landing so
 * only one jump is queued per touchdown, and set again on spawn and pool.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class EnemyPogo : BasicEnemy
{
	private float groundLevel;

	private Transform punchGlove;

	private tk2dSprite balloon;

	private float glovePosOut;

	private float glovePosIn;

	private Vector3 balloonScaleIn;

	private Vector3 balloonScaleOut;

	public float groundLevelModif = 20f;

	public EnemyPogo()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		if (this.trans.FindChild("punchGlove") != null)
		{
			this.punchGlove = this.trans.FindChild("punchGlove").transform;
		}
		if (this.punchGlove == null)
		{
			this.beginBalloon();
		}
		else
		{
			this.glovePosIn = this.punchGlove.localPosition.y;
			// The punch position is 30 units below the glove's resting local y.
			this.glovePosOut = this.punchGlove.localPosition.y - 30f;
		}
		this.isGroundEnemy = true;
	}

	private void beginBalloon()
	{
		this.balloon = this.trans.FindChild("balloon").GetComponent<tk2dSprite>();
		this.balloonScaleIn = new Vector3(1.2f, 0.8f, 1f);
		this.balloonScaleOut = new Vector3(1f, 1f, 1f);
	}

	public override void init2(float percentOne)
	{
		this.isGroundEnemy = false;
		this.trans.position = new Vector3(this.trans.position.x, this.trans.position.y + 80f, this.trans.position.z);
		if (this.balloon != null)
		{
			this.trans.Translate(new Vector3(0f, 60f, 0f));
		}
		this.groundLevel = base.y + this.groundLevelModif;
		base.init2(percentOne);
	}

	public override void OnInstantiate()
	{
		this.isGroundEnemy = true;
		base.OnInstantiate();
	}

	public override void update()
	{
		base.update();
		this.myUpdate();
	}

	protected virtual void myUpdate()
	{
		// Balloon variant squashes just before touchdown, when two more steps at the current vY
		// would pass below the ground.
		if (base.y + this.vY * 2f < this.groundLevel && this.punchGlove == null)
		{
			if (this.balloon == null)
			{
				this.beginBalloon();
			}
			this.pup.Tween("punchJump", new Tweener[]
			{
				TweenSettingsExtensions.SetEase<Tweener>(DOTweenExtensions.DOSpriteScale(this.balloon, this.balloonScaleIn, 0.05f), Ease.InSine)
			});
		}
		if (base.y <= this.groundLevel && this.vY <= 0f)
		{
			this.vY = 0f;
			this.y = this.groundLevel;
			this.x -= 5f;
			if (!this.isGroundEnemy)
			{
				this.isGroundEnemy = true;
				this.pup.WaitToDo(new Action(this.jump), 3, null, UpdatePhase.LATE_INTERVAL_BEFORE_TIMESCALED, 0);
			}
		}
		else
		{
			// Gravity is scaled to a 60 fps frame: at 30 fps smoothDeltaTime is about 0.033, so vY
			// drops by about 2.
			this.vY -= 1f * Time.smoothDeltaTime / 0.016666f;
			this.x += 3f;
		}
	}

	protected override void updateEscape()
	{
		base.updateEscape();
		this.myUpdate();
	}

	private void BalloonScaleUpdate()
	{
		Debug.Log(this.balloon.scale);
	}

	private void jump()
	{
		this.isGroundEnemy = false;
		if (this.punchGlove)
		{
			// The glove shoots out over 0.1 s, then GloveBackIn pulls it back after a 0.1 s delay
			// over 0.15 s.
			this.pup.Tween("punchJump", new Tweener[]
			{
				TweenSettingsExtensions.OnComplete<Tweener>(TweenSettingsExtensions.SetEase<Tweener>(ShortcutExtensions.DOLocalMoveY(this.punchGlove, this.glovePosOut, 0.1f, false), Ease.OutBounce), new TweenCallback(this.GloveBackIn))
			});
		}
		else
		{
			this.pup.Tween("punchJump", new Tweener[]
			{
				TweenSettingsExtensions.SetEase<Tweener>(DOTweenExtensions.DOSpriteScale(this.balloon, this.balloonScaleOut, 1f), Ease.OutElastic)
			});
		}
		// Launch speed is 20 plus up to 6.
		this.vY = UnityEngine.Random.value * 6f + 20f;
	}

	private void GloveBackIn()
	{
		this.pup.Tween("punchJump", new Tweener[]
		{
			TweenSettingsExtensions.SetDelay<Tweener>(TweenSettingsExtensions.SetEase<Tweener>(ShortcutExtensions.DOLocalMoveY(this.punchGlove, this.glovePosIn, 0.15f, false), Ease.OutSine), 0.1f)
		});
	}

	private void OnPool()
	{
		this.isGroundEnemy = true;
	}

	public override void die()
	{
		base.die();
	}
}
