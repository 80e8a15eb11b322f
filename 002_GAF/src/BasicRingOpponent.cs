/*
 * Base behaviour for a ring opponent driven by a MovieClip. Start publishes the instance in the
 * static inst, pre-steps the clip and subscribes to its open, normal and defend labels, which
 * record curStance; an open stance can spend a paparazzi pepper. A camera zoom-out tween runs when
 * zoomOutAmount is below 1, and updateTimeScale keeps the object's tweens on its time scale.
 * GetHit plays the hit clip without moving the collider, and OnDestroy stops sound and clears
 * inst.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BasicRingOpponent : Base
{
	public float cashToGive;

	protected bool prepping;

	private float lTimeScale;

	public string curStance;

	public MovieClip clip;

	public FakeCollider coll;

	public static BasicRingOpponent inst;

	public bool destroyed;

	public bool isKO;

	[SerializeField]
	private float zoomOutAmount = 1f;

	public BasicRingOpponent()
	{
	}

	protected virtual void Start()
	{
		if (this.destroyed)
		{
			return;
		}
		BasicRingOpponent.inst = this;
		Tacorazzi.ready = false;
		this.coll = base.GetComponentInChildren<FakeCollider>();
		this.clip = base.GetComponent<MovieClip>();
		this.clip.dontDoSounds = true;
		// The clip is stepped seventeen times with FakeUpdate under a random time scale in 0..10
		// with sounds muted; the scale then returns to 1, and sounds come back on at the end of
		// Start.
		this.time.timeScale = UnityEngine.Random.Range(0f, 10f);
		if (this.clip == null)
		{
			return;
		}
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.clip.FakeUpdate();
		this.clip.Listen("open", new Action(this.OnOpen));
		this.clip.Listen("normal", new Action(this.OnNormal));
		this.clip.Listen("defend", new Action(this.OnDefend));
		this.time.timeScale = 1f;
		this.colIdentity = "opponent";
		if (this.zoomOutAmount < 1f)
		{
			this.ZoomOut();
		}
		if (this.time != null)
		{
			this.pup.SetUpdate(new Action(this.updateTimeScale), "updateTimeScale", UpdatePhase.UPDATE_FIRST, 0);
		}
		this.clip.dontDoSounds = false;
	}

	private void OnDefend()
	{
		this.curStance = "defend";
	}

	protected virtual void OnNormal()
	{
		this.curStance = "normal";
	}

	private void OnOpen()
	{
		this.curStance = "open";
		// A pepper is spent only when the saved count is positive and Tacorazzi.ready is set;
		// Start clears that flag, so nothing is spent until it is set again.
		if ((int)SaveObject.Get<Progress>().paparazziPepper > 0 && Tacorazzi.ready)
		{
			SaveObject.Get<Progress>().paparazziPepper--;
			this.clip.gotoAndPlay("paparazziLoop");
			MainChar.instance.isPaparazzi = true;
			GameMaster.caller.Call("UseTacorazzi");
		}
	}

	private void updateTimeScale()
	{
		// Pushes the scale to tweens only when it changed since the last call.
		if (this.lTimeScale != this.time.timeScale)
		{
			this.pup.changeTweenTimeScale(this.time.timeScale);
			this.lTimeScale = this.time.timeScale;
		}
	}

	public void GetHit()
	{
		if (this.clip.lastSound)
		{
			this.clip.lastSound.Stop();
		}
		// The hit frame can move the collider; translating by its old position minus its new one
		// pulls it back.
		Vector3 position = this.coll.transform.position;
		this.clip.clip.settings.targetFPS = 600u;
		this.clip.clip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Once);
		this.clip.gotoAndPlay("hit");
		base.transform.Translate(position - this.coll.transform.position);
	}

	private void ZoomOut()
	{
		tk2dCamera cam = GameHelper.instance.camera.GetComponent<tk2dCamera>();
		this.pup.Tween("CamZoomOut", new Tweener[]
		{
			DOTween.To(delegate()
			{
				return cam.ZoomFactor;
			}, delegate(float x)
			{
				cam.ZoomFactor = x;
			}, this.zoomOutAmount, 0.4f).SetEase(Ease.InOutBack)
		});
	}

	private void OnDestroy()
	{
		if (this.clip && this.clip.lastSound)
		{
			this.clip.lastSound.Stop();
		}
		if (BasicRingOpponent.inst == this)
		{
			BasicRingOpponent.inst = null;
		}
	}
}
