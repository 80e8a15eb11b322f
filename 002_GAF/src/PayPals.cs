/*
 * A Fairy with a child "pal" and a trailing "palBehind" that swings from it like a weight on a
 * rope of fixed length. During each follow step, palBehind is moved to this object's parent while
 * the base movement runs, so it does not get carried along. followPal then applies gravity and
 * damping and pulls it back to rope length. On "callPaypals" the fairy waits, moves onto the UI
 * camera, grows and flies to the "timedDoubleCard" element. It then returns itself to the pool and
 * shows the doubled debrief.
 */
using UnityEngine;
using DG.Tweening;

public class PayPals : Fairy
{
    bool isRiftEnding = false;
    Transform thePal;
    float distance;
    Transform thePalBehind;
    Vector2 palSpeeds;
    float firstDistance;
    Vector3 lastPos;


    void Start()
    {

        Master.caller.Listen("callPaypals", OnCall);
        pup.Listen("RiftEnding", onRiftEnding);
        pup.Listen("mainDied", onMainDied);
        thePal = transform.FindChild("pal");
        thePalBehind = transform.FindChild("palBehind");
        // Rope length is the pal's local offset length scaled by x. An offset of (30, 40) at scale
        // 2 gives 50 × 2 = 100.
        distance = ((Vector2)thePal.localPosition).magnitude * transform.localScale.x;
        firstDistance = distance;
    }

    void onRiftEnding()
    {
    }

    void onMainDied()
    {
        // Replaces the follow target with a new object parked at local (-400, 0, 0) under the
        // camera.
        toFollow = (new GameObject()).transform;
        toFollow.parent = Cameraman.inst.transform;
        toFollow.localPosition = new Vector3(-400, 0, 0);
    }

    void OnCall()
    {
        thePal.parent = transform;
        PuppetMaster.GetStaticPuppet(GameState.allPlays).WaitToDo(Step2Call, 15);
    }

    void Step2Call()
    {
        Vector3 viewPoint = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
        transform.position = UI.camera.ViewportToWorldPoint(viewPoint);
        Vector3 pos = transform.position;
        // Keeps the UI-camera position but places it 70 units nearer in z than the card, matching
        // the flight's destination.
        pos.z = (UI.Get("timedDoubleCard", really: true).transform.position + new Vector3(0f, 0f, -70f)).z;
        transform.position = pos;
        transform.localScale = transform.localScale * 1.5f;
        // Layer 5 is Unity's built-in UI layer, so the fairy and its pal follow the UI camera's
        // culling.
        gameObject.layer = 5;
        lastPos = transform.position;
        // Each scale tween updates distance as it runs, so the rope grows and shrinks with the
        // fairy.
        PuppetMaster.GetStaticPuppet(GameState.allPlays).Tween("tween2", transform.DOScale(new Vector3(3, 3, 1), 0.3f).SetEase(Ease.OutBack).OnUpdate(delegate () { distance = firstDistance * transform.localScale.x; }));
        PuppetMaster.GetStaticPuppet(GameState.allPlays).Tween("tween", transform.DOMove(UI.Get("timedDoubleCard", really: true).transform.position + new Vector3(0, 0, -70), 0.5f, false).OnComplete(fajitaAtDestination).SetDelay(0.3f).SetEase(Ease.InBack)
            , transform.DOScale(new Vector3(2, 2, 1), 0.5f).SetEase(Ease.InOutSine).SetDelay(0.3f).OnUpdate(delegate () { distance = firstDistance * transform.localScale.x; } ));
        thePal.gameObject.layer = 5;
        pup.SetUpdate( followPal2, "mainUpdate");
    }

    /// <summary>
    /// Moving back to lastPos before detaching puts palBehind where it was before this step's tween
    /// movement. The pendulum then swings from there instead of jumping along with the fairy.
    /// </summary>
    void followPal2()
    {
        Vector3 pos = transform.position;
        transform.position = lastPos;
        thePalBehind.parent = transform.parent;
        transform.position = pos;
        followPal();
        thePalBehind.parent = transform;
        lastPos = transform.position;
    }

    void fajitaAtDestination()
    {
        pup.Pool();
        Debrief.inst.ShowDebriefShowDoubleTimed2();
        AudioController.Play("BB3_SFX_PesosPals_Activation");
    }

    protected override void FollowBurrito()
    {
        thePalBehind.parent = transform.parent;
        base.FollowBurrito();
        followPal();
        thePalBehind.parent = transform;

    }

    /// <summary>
    /// Applies velocity, then gravity of 0.2 down and 2% damping. palBehind is then set exactly
    /// distance away along the line to the fairy, 0.1 behind it in z. The pal is rotated to face
    /// along that line. Finally, 2% of the corrected displacement is fed back into the velocity.
    /// </summary>
    void followPal()
    {
        Vector2 lastPos = thePalBehind.position;
        thePalBehind.position += (Vector3)palSpeeds;
        palSpeeds += new Vector2(0, -0.2f);
        palSpeeds *= 0.98f;
        Vector2 dir = (Vector2)transform.position - (Vector2)thePalBehind.position;
        Vector2 dirN = dir.normalized;
        Vector3 toPos = transform.position - (Vector3)dirN * distance;
        toPos.z = transform.position.z + 0.1f;
        thePalBehind.position = toPos;
        float angle = Mathf.Atan2(dir.normalized.y, dir.normalized.x) * Mathf.Rad2Deg;
        thePal.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        dir = ((Vector2)toPos) - lastPos;
        palSpeeds += dir * 0.02f;
    }

    private void OnDestroy()
    {
        // Master.caller keeps its handlers after this object is destroyed, so the subscription is
        // removed here.
        Master.caller.CancelListen("callPaypals", OnCall);
    }

    protected override void OnLaunch()
    {
        base.OnLaunch();
        followFrict = 0.76f;
        followForce = 0.05f;
        dist = 100;
    }
}
