/*
 * Extends CashBag for a chest. On spawn it plays the open sound, starts its particles and shows
 * the closed pose, plays "unlock" at tick 38 and opens with a fading light when popping. Its Go
 * skips the bag's random offset and runs the last-bag echo check at tick 20 on the shared puppet.
 * It returns to the pool only once its particles have died out.
 */
using UnityEngine;
using DG.Tweening;

public class CashChest : CashBag
{

    private tk2dSprite chestLight;
    private ParticleSystem chestParticles;

    private bool waitTillParticlesOver;
    protected override void Awake()
    {
        chestLight = trans.FindChild("light").GetComponent<tk2dSprite>();
        chestParticles = trans.FindChild("sparkleWizardParticler").GetComponent<ParticleSystem>();
        base.Awake();
    }
    protected override void OnInstantiate()
    {
        AudioController.Play("BB3_SFX_Wizard_Chest_Open");
        // Re-arms the one-shot pooling path in poolMe for this spawn.
        waitTillParticlesOver = true;
        chestParticles.Play();
        anim.Play("close");
        chestLight.color = new Color(0, 0, 0, 0);
       
        base.OnInstantiate();
    }
    protected override void PopMe()
    {
        pup.WaitToDo(PopMe2, 15, "pop");
    }
    protected override void PopMe2()
    {
        anim.Play("open");
        chestLight.color = new Color(0, 0, 0, 1);
        pup.Tween("fadeLight", chestLight.DOSpriteColor(new Color(0, 0, 0, 0), 0.25f).SetDelay(0.15f).SetEase(Ease.InCirc));
        base.PopMe2();
    }
    public override void Go() {

        pup.WaitToDo(jx, 38, "unlockChestBeforeBurst");

        transform.parent = GameHelper.instance.camera.transform;
        Vector3 ps = posToGo;
        ps.z = 300;
        pup.Tween("WhiteFlash", spr.DOSpriteColor(new Color(0.7f, 0.7f, 0.7f, 1f), 0.30f).SetEase(Ease.OutQuad).SetDelay(0.65f),
            trans.DOScale(new Vector3(0.7f, 0.7f, 1), 0.3f).SetEase(Ease.OutQuad).SetDelay(0.65f).OnComplete(delegate { PopMe(); }));
        pup.Tween("MoveCenter", trans.DOLocalMove(ps, 0.7f).SetEase(Ease.OutBack, 2.1f), transform.DORotate(new Vector3(0, 0, -360), 0.7f, RotateMode.LocalAxisAdd));

        GameMaster.allPlaysPuppet.WaitToDo(jy, 20);
       
    }
    protected override void poolMe()
    {
        // Only the first call per spawn acts: it stops emission, polls each update until no
        // particle is alive, and also schedules Pool at 60 ticks in case the poll never succeeds.
        if (waitTillParticlesOver)
        {
            waitTillParticlesOver = false;
            chestParticles.Stop();
            pup.SetUpdate(checkParticleOver, "waitTillNoMoreParticles");
            pup.WaitToDo(pup.Pool, 60);
        }
    }

    private void checkParticleOver()
    {

        if (chestParticles.IsAlive() == false)
        {
            pup.Pool();
        }


    }

    void jx()
    {
        anim.Play("unlock");
    }

    /// <summary>
    /// Same last-bag check as in CashBag.PopMe2: this chest stops answering before it echoes.
    /// </summary>
    void jy()
    {
        GameMaster.caller.CancelListenEcho("aBagThere", onBagThere);

        if (GameMaster.caller.Echo("aBagThere") == false)
        {
            GameHelper.instance.canFinish = true;
            GameMaster.caller.Call("canFinish");
        }
    }
}
