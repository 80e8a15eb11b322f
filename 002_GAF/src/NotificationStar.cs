/*
 * A star that pops out at a random point and homes in on it. It then flies to just right of the
 * "starTray" UI element, docks there and floats. A later "nature" event sends it to the camera,
 * where it leaves a card glow and returns to the pool. Go starts the sequence. Timed steps on the
 * puppet switch the per-step update among homing, rotating and floating. Two colour tween methods
 * keep calling each other, so the grey pulse runs until another "color" tween takes its place.
 */
using UnityEngine;
using DG.Tweening;

public class NotificationStar : CashBag
{
    public int delay;

    float phase;
    Vector3 target;
    float vX2;
    float vY2;
    bool isBig;

    protected override void PopMe2()
    {
        pup.WaitToDo(delegate ()
        {
            transform.localScale = new Vector3(1, 1, 1);
            // Clears the "updateFloat" key, which also stops the Homein update that Go installed
            // under the same key.
            pup.SetUpdate(null, "updateFloat");
            // The tray is refreshed before its rightMost is read, so the destination is 30 units
            // right of the tray's current right edge.
            UI.Get<CenterMe>("starTray").GetRends();
            pup.Tween("tween", transform.DOMove(new Vector3(UI.Get<CenterMe>("starTray").rightMost + 30, UI.Get("starTray", really:true).transform.position.y, UI.Get("starTray", really:true).transform.position.z), 0.88f, false).SetEase(Ease.InOutQuart)
                .OnComplete(fajitaAtDestination));
            ContinueRotate();

            pup.WaitToDo(delegate () { spr.SetSprite("ui_fx_unlocknotif_star_small"); }, 15);

            pup.Tween("ScaleDown", trans.DOScale(new Vector3(1f, 1f, 1f), 0.3f));

            // After the delay it stops listening for "aBagThere". If no bag answers the echo, the
            // game is allowed to finish.
            GameMaster.allPlaysPuppet.WaitToDo(delegate ()
            {
                GameMaster.caller.CancelListenEcho("aBagThere", onBagThere);
                if (!GameMaster.caller.Echo("aBagThere"))
                {
                    GameHelper.instance.canFinish = true;
                    GameMaster.caller.Call("canFinish");
                }
            }, 40);
        }, delay);

    }

    private void ContinueRotate()
    {
        pup.SetUpdate(RotateUpdate, "rotateUpdate");
    }

    void RotateUpdate()
    {
        transform.Rotate(new Vector3(0f, 0f, -1.5f));
    }

    /// <summary>
    /// Adds a slow sine offset of at most 0.4 per step to y, giving a gentle float while the star
    /// sits in the tray.
    /// </summary>
    void UpdateFloat()
    {
        phase += 0.05f;
        Vector3 pos = transform.localPosition;
        pos.y += Mathf.Sin(phase) * 0.4f;
        transform.localPosition = pos;
    }

    void fajitaAtDestination()
    {
        pup.SetUpdate(UpdateFloat, "updateFloat");
        transform.position = new Vector3(UI.Get<CenterMe>("starTray").rightMost + 30, UI.Get("starTray", really: true).transform.position.y, UI.Get("starTray", really: true).transform.position.z);
        // Parenting to the tray keeps the docked star moving with it.
        transform.parent = UI.Get("starTray", really: true).transform;
        UI.Get<CenterMe>("starTray").GetRends();
    }

    public void SwitchToInterfaceCamera()
    {
        Vector3 viewPoint = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
        transform.position = UI.camera.ViewportToWorldPoint(viewPoint);
        Vector3 pos = transform.position;
        transform.position = pos;
        transform.localScale = transform.localScale * 1.5f;
    }

    public override void Go()
    {
        AudioController.Play("__BB3_SFX_Key_Popping");
        transform.parent = UI.camera.transform;
        // The int overload of Random.Range excludes its maximum, so each offset falls between -100
        // and 99. z is fixed at 300.
        Vector3 posGo = posToGo;
        posGo.x += UnityEngine.Random.Range(-100, 100);
        posGo.y += UnityEngine.Random.Range(-100, 100);
        posGo.z = 300;
        vX2 = vY2 = vX = vY = 0;
        spr.color = new Color(1f, 1f, 1f, 1f);
        base.transform.localScale = new Vector3(3, 3, 1);
        pup.Tween("popScale", trans.DOScale(1f, 0.3f).SetEase(Ease.OutQuad), spr.DOSpriteColor(new Color(0f, 0f, 0f, 1f), 0.3f).SetEase(Ease.InOutSine));
        target = posGo;
        // Homing starts after a wait of 20, and the flight to the tray starts after a wait of 100.
        pup.WaitToDo(PopMe2, 100);
        pup.WaitToDo(delegate ()
        {
            pup.SetUpdate(Homein, "updateFloat");
        }, 20);
        pup.Tween("MoveCenter", transform.DORotate(new Vector3(0f, 0f, -1080), 2.2f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad)
            , transform.DOScale(1.5f, 0.8f).SetDelay(0.4f).SetEase(Ease.InOutQuad), transform.DOScale(1, 0.8f).SetDelay(1.2f).SetEase(Ease.InOutQuad), spr.DOSpriteColor(new Color(1f, 1f, 1f, 1f), 0.8f).SetDelay(0.4f).SetEase(Ease.InOutSine)
            , spr.DOSpriteColor(new Color(0f, 0f, 0f, 1f), 0.8f).SetDelay(1.2f).SetEase(Ease.InOutSine).OnComplete(ColorTweenWhite));
    }

    /// <summary>
    /// A damped spring toward target. Starting 100 units right of it at rest, vX2 becomes -0.6 and
    /// then -0.558 after the 0.93 damping, so the star eases in and settles. Passing null as
    /// relativeTo moves it in world space.
    /// </summary>
    void Homein()
    {
        transform.Translate(vX2, vY2, 0, null);
        Vector2 diff = (Vector2)(transform.position - target);
        vX2 -= diff.x * 0.006f;
        vY2 -= diff.y * 0.006f;
        vX2 *= 0.93f;
        vY2 *= 0.93f;
    }

    void ColorTweenBlack()
    {
        pup.Tween("color", spr.DOSpriteColor(new Color(0.33f, 0.33f, 0.33f, 1f), 0.45f).SetEase(Ease.InOutSine).OnComplete(ColorTweenWhite));
    }

    void ColorTweenWhite()
    {
        pup.Tween("color", spr.DOSpriteColor(new Color(0.66f, 0.66f, 0.66f, 1f), 0.45f).SetEase(Ease.InOutSine).OnComplete(ColorTweenBlack));
    }

    protected void PopMe3()
    {
        poolMe();
    }

    /// <summary>
    /// Nature names containing "Pineapple" or "Pollo" mark the star as big, which makes
    /// StarFinished trigger the glow's expanded effect.
    /// </summary>
    internal void ListenToNaturesCall(string nature)
    {
        GameMaster.caller.Listen("nature" + nature, OnNatureCalled);
        if (nature.Contains("Pineapple") || nature.Contains("Pollo"))
            isBig = true;
    }

    /// <summary>
    /// Detaches from the tray, refreshes the tray's renderers, then moves to 5 units in front of
    /// the UI camera.
    /// </summary>
    void OnNatureCalled()
    {
        transform.parent =  null;
        UI.Get<CenterMe>("starTray").GetRends();
        pup.Tween("MoveCenter", transform.DOMove(UI.camera.transform.position + new Vector3(0, 0, 5), 0.6f).SetEase(Ease.InQuad).OnComplete(StarFinished));
    }

    void StarFinished()
    {
        GameObject go = Puppet.instantiate("ui/card_glow", transform.position);
        if (isBig)
        {
            go.GetComponent<UIReactionExpandMeBrief>().overrideOnEnable();
        }
        pup.Pool();
    }

    internal void TranslateToInterfaceCam()
    {
        // Maps the world position through viewport coordinates from the game camera to the UI
        // camera, so the star stays at the same screen spot.
        Vector3 viewPoint = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
        transform.position = UI.camera.ViewportToWorldPoint(viewPoint);
        Vector3 pos = transform.position;
        transform.position = pos;
    }
    private void OnDestroy()
    {
        UI.Get<CenterMe>("starTray").GetRends();
    }
}
