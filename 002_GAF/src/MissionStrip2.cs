/*
 * A UI strip bound by its serialized slot index to one MissionPicker2 slot. On enable it listens
 * for that slot's "UpdateProgress" and "Collected" events, and it hides itself when the slot is
 * empty. Collecting opens cards, waits for "missionFinished0", slides the strip to x = 1000 and
 * then calls "missionFinished". A later "refreshMissions" binds it to the slot again and slides it
 * back to its starting local x.
 */
using UnityEngine;
using DG.Tweening;

public class MissionStrip2 : MonoBehaviour
{
    [SerializeField]
    int slot;
    MissionSlot2 missionSlot;
    MissionDisplayPart2[] allMyParts;
    Vector3 startPos;

    void Awake()
    {
        allMyParts = GetComponentsInChildren<MissionDisplayPart2>();
        startPos = transform.localPosition;
        // Subscribed in Awake rather than OnEnable, so a strip that has hidden itself can still be
        // switched back on.
        Master.caller.Listen("ShowMissionStrips", OnShow);
    }

    void OnShow()
    {
        gameObject.SetActive(true);
    }

    void OnCollect()
    {
        Master.caller.Listen("refreshMissions",  OnRefreshMissions);
        int tier = missionSlot.mission.tier;
        // Tiers above 4 open their cards with Loto.isSuper set, and the flag is cleared again once
        // the loop ends.
        if (tier > 4)
            Loto.isSuper = true;
        // Opens one card per tier level, counting down. Tier 3 opens cards 3, 2 and 1, and tier 0
        // opens none.
        for (int i = tier+1; i-- >1; )
        {
            FPI.inst.OpenCard(transform.position, i, tier);
        }
        Loto.isSuper = false;
        Master.caller.Listen("missionFinished0", OnCollectFinish);
    }

    void OnCollectFinish()
    {
        Master.caller.CancelListen("missionFinished0", OnCollectFinish);
        transform.DOMoveX(1000f, 0.2f, false).OnComplete(OnCollectFinishFinish);
    }

    void OnCollectFinishFinish()
    {
        Master.caller.Call("missionFinished");
    }

    void OnRefreshMissions()
    {
        Master.caller.CancelListen("refreshMissions", OnRefreshMissions);
        // Calling OnEnable directly fetches the slot again and refreshes the display while the
        // object is already active.
        OnEnable();
        transform.DOLocalMoveX(startPos.x, 0.2f, false);
    }

    void OnEnable()
    {
        missionSlot = MissionPicker2.GetSlot(slot);
        // Cancelling before listening keeps repeated OnEnable calls from adding duplicate
        // handlers.
        missionSlot.caller.CancelListen("UpdateProgress", UpdateInfo);
        missionSlot.caller.CancelListen("Collected", OnCollect);
        missionSlot.caller.Listen("UpdateProgress", UpdateInfo);
        missionSlot.caller.Listen("Collected", OnCollect);
        if (missionSlot.mission == null)
        {
            gameObject.SetActive(false);
            return;
        }

        UpdateInfo();
    }

    private void OnDisable()
    {
        missionSlot.caller.CancelListen("UpdateProgress", UpdateInfo);
        missionSlot.caller.CancelListen("Collected", OnCollect);
    }

    public void UpdateInfo()
    {
        try
        {
            int i = allMyParts.Length;
            while (i-- > 0)
            {
                allMyParts[i].update(missionSlot.mission, false);
            }
        }
        catch
        {

        }
    }
}
