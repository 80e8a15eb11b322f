/*
 * Moves a mole left, wobbling its inner "inside" transform. The golden variant shows a diamond,
 * moves slower, focuses the camera near the main character and reports when it is missed. The
 * wobble is two tween methods, each starting the other on completion, so it loops for as long as
 * those tweens run. OnDisabled and OnEnabled keep the child particle system in step with the
 * object.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class Mole : BasicEnemy
{

    private bool leading;

	private ParticleSystem part;
    private Transform insideShake;
    private bool partWasPaused;

    public bool isGolden;
    private bool slowed;
    private int myId;
    private Tweener twe;
    private Ease easeType;
    private float tweenTime;

    private GameObject diamondMole;


    protected override void Awake() {
        insideShake = base.transform.Find("inside").transform;
        base.Awake();
    }

	public override void OnInstantiate()
    {
        base.OnInstantiate();

        easeType = Ease.InOutSine;
        tweenTime = 0.15f;

        // Each half of the wobble moves inside to y -2 or 2 in 0.15 s and tilts it ±0.66 degrees
        // in about 0.1 s.
        startWavingAgain();

        if (isGolden) {
            diamondMole = trans.FindChild("inside/diamond").gameObject;
            diamondMole.SetActive(true);
        }

        // The particle system is looked up once and kept across reuse; each spawn clears and
        // restarts it.
        if (part == null)
        {
			part = base.GetComponentInChildren<ParticleSystem>();
        }

        if (part != null)
        {
            part.Clear();
            part.Play();
        }

        slowed = false;

        
        base.transform.parent = null;

        init2(1);

        pup.CancelListen("doorCovered", pup.Pool);
    }

    public override void update()
    {
        if (isGolden) { 
            // Fires GoldenMoleMissed on each update that finds it at or left of x -450.
            if (transform.position.x <= -450) {
                GameMaster.caller.Call("GoldenMoleMissed");
            }
            vX = -18f;
        } else {
            vX = -30f;
        }

        if (isGolden)
        {
            Vector2 target = MainChar.instance.transform.position - transform.position;
            // The vertical gap counts 1.2 times. Focus starts within 400 and only once per spawn,
            // since slowed stays set.
            target.y *= 1.2f;

            if (target.magnitude < 400f && !slowed)
            {
                slowed = true;
                MainChar.instance.FocusOnBurrito(1f, 0.2f);
            }
        }

        base.update();

        if (!isDead)
        {
            // Same 60-per-second scroll step as the other enemies, skipped once dead.
            x += GameHelper.instance.generalSpeed * (Time.smoothDeltaTime / 0.016666f) * time.timeScale;
        }
    }

	
    private void OnDisabled()
    {
        if (part != null)
        {
            // Remembers whether the particles were paused, so OnEnabled does not restart them.
            partWasPaused = part.isPaused;
            part.Stop();
        }
    }

    private void OnEnabled()
    {
        if (!partWasPaused && part) {
            part.Play();
        }
    }


    private void startWaving() {
        pup.Tween("wavingMole", insideShake.DOLocalMoveY(2f, tweenTime).SetEase(easeType).OnComplete(startWavingAgain));
        pup.Tween("rotingMole", insideShake.DORotate(new Vector3(0f, 0f, 0.66f), tweenTime*0.66f).SetEase(Ease.InQuad));
    }
    private void startWavingAgain() {
        pup.Tween("wavingMole", insideShake.DOLocalMoveY(-2f, tweenTime).SetEase(easeType).OnComplete(startWaving));
        pup.Tween("rotingMole", insideShake.DORotate(new Vector3(0f, 0f, -0.66f), tweenTime*0.66f).SetEase(Ease.InQuad));
    }

    public override void getSmashed()
    {
        if (isGolden) {
            AudioController.Play("BB3_SFX_Wizard_Impact");
            diamondMole.SetActive(false);
        }
        base.getSmashed();
    }

	public override void die()
    {
        MissionMaster2.Call("molegummyKilled");
        
		if (!isGolden)
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/DrillMoleSmallPart", 0.0f, 0.0f, 0.0f, 0, false, 0f);
        }
        else
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/DrillMoleBigPart", 0.0f, 0.0f, 0.0f, 0, false, 0f);
        }

        base.die();
	}
}
