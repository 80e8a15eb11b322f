/*
 * Draws a horizontal distance meter. Pegs for doors, level events, the previous best distance and
 * the character sit between a left and a right end marker, in proportion to their distance over
 * totalDistance. InitializeSession rebuilds all pegs and registers UpdateChar, so the character
 * peg follows GameHelper's distance during GameState.Action. The scale ends at the first door past
 * the saved door count. When a door near that end is smashed, OnDoorSmashed adds the next
 * stretch's pegs, tweens totalDistance outward and re-places every peg on each step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class DistanceLine : MonoBehaviour {
    /// <summary>
    /// Local x of the leftPeg child (x) and the rightPeg child (y), read in Awake; every peg is
    /// placed between these two values.
    /// </summary>
    Vector2 borders;
    List<DistancePeg> pegs = new List<DistancePeg>();
    public float totalDistance;
    /// <summary>
    /// UpdateChar reads this peg without a check, so InitializeSession must create it before the
    /// registered update runs.
    /// </summary>
    DistancePeg charPeg;
    void Awake() {
        borders.x = transform.FindChild("leftPeg").transform.localPosition.x;
        borders.y = transform.FindChild("rightPeg").transform.localPosition.x;
    }
    
    /// <summary>
    /// Interpolates linearly from the left to the right marker: borders (-100, 100) and percent
    /// 0.25 give x = -50. The y value is forced to 0 and z is kept, so the layering set in AddPeg
    /// survives.
    /// </summary>
    void placePercent(Transform item, float percent) {
        Vector3 pos = item.localPosition;
        pos.x = borders.x + percent*(borders.y-borders.x);
        pos.y = 0f;
        item.localPosition = pos;
    }
    
    float GetPercent(DistancePeg peg) {
        return peg.myDistance/totalDistance;
    }
    
    /// <summary>
    /// Only the upper bound is clamped. Pegs beyond totalDistance wait on the right marker until a
    /// tween widens the scale.
    /// </summary>
    public void PlacePeg(DistancePeg peg) {
        placePercent(peg.trans, Mathf.Min(GetPercent(peg),1f));
    }

    public void InitializeSession() {
        int count = pegs.Count;
        while(count-- > 0) {
            // Destroyed transforms then compare equal to null, which is how OnPegReached ignores
            // listeners left over from an earlier session.
            Destroy(pegs[count].trans.gameObject);
        }

        PuppetMaster.SetUpdate(UpdateChar, "updateCharInLine", GameState.Action);
        pegs.Clear();
        GetNextDoorWithBestDist();
        // In a rift level the best-distance peg appears only when the rift best exceeds the
        // cumulated best by more than 2000, and it sits at that difference; otherwise it sits at
        // the plain best distance.
        if (SaveObject.Get<Progress>().bestDistance > 0) {
            if (GameHelper.instance.riftLevel > 0){
                if (SaveObject.Get<Progress>().bestDistanceRift - SaveObject.Get<Progress>().bestDistanceCumulated >2000){
                    AddPeg(SaveObject.Get<Progress>().bestDistanceRift - SaveObject.Get<Progress>().bestDistanceCumulated,"distance");
                }
            }else{
                AddPeg(SaveObject.Get<Progress>().bestDistance,"distance");
            }
        }
        charPeg = AddPeg(0, "character");
    }
    
    void UpdateChar() {
        charPeg.myDistance = GameHelper.instance.distance;
        PlacePeg(charPeg);
    }
    
    /// <summary>
    /// Sets totalDistance to the end door and pegs every event before it.
    /// </summary>
    public void GetNextDoorWithBestDist() {
        int count = -1;
        float doorDist = 0;
        float numberOfHeads = SaveObject.Get<Progress>().bestDistance;
        if (numberOfHeads == 0 || GameHelper.instance.riftLevel > SaveObject.Get<Progress>().rift){
            numberOfHeads = 1f;
        }
        
        float doors = 0f;
        // Counts doors until one more than the saved numDoors has been found; with numDoors 1 the
        // loop stops at the second door. Because the door test comes first, count stays on that
        // door's index and its time becomes totalDistance. If the events run out first, the last
        // door seen is used.
        while (SaveObject.Get<Progress>().numDoors >= doors && ++count < GameHelper.instance.currentLevel.events.Count) {
            var item = GameHelper.instance.currentLevel.events[count];
            if (item.type == "door") {
                doors++;
                doorDist = item.time;
            }
        }
        totalDistance = doorDist;
        // Walks back from the index before the end door, so the end door itself gets no peg. Doors
        // at time 0 are skipped, and non-door events get a peg of their own type.
        while(count-- > 0){
            if (GameHelper.instance.currentLevel.events[count].type == "door") {
                doorDist = GameHelper.instance.currentLevel.events[count].time;
                if (doorDist != 0) {
                    AddPeg(doorDist);
                }
            } else if (GameHelper.instance.currentLevel.events[count].type != "door") {
                AddPeg(GameHelper.instance.currentLevel.events[count].time,GameHelper.instance.currentLevel.events[count].type);
            }
        }
    }

    public void OnDoorSmashed(float dist) {
        // Only a door within 200 of the current end extends the scale. With totalDistance 1000 and
        // dist 850, the threshold is 800, so it extends. The search target becomes 1051, and the
        // loop stops at the first door reaching it, or at the last door.
        var closeDoorDist = totalDistance-200;
        if (dist >= closeDoorDist) {
            // 1. increase distance check depending on the door that was just opened
            var nextdoordist = dist+200+1;
            
            int count = -1;
            float doorDist = 0;
            while (doorDist < nextdoordist && ++count < GameHelper.instance.currentLevel.events.Count) {
                var item = GameHelper.instance.currentLevel.events[count];
                if (item.type == "door") {
                    doorDist = item.time;
                }
            }
            
            // Pegs the non-door events after totalDistance+1000 and before the new door. The old
            // end door, which had no peg yet, becomes an ordinary door peg.
            AddPegsBetweenDists(totalDistance+1000,doorDist);
            AddPeg(totalDistance);//add current door peg
            // 2. tween add tween
            PuppetMaster.Tween("changeMe",DOTween.To(()=>totalDistance, x=>totalDistance = x, doorDist, 0.8f).SetEase(Ease.OutQuad).OnUpdate(UpdateAllPegs));
        }
    }
    /// <summary>
    /// Adds pegs for every non-door event strictly between first and far, walking the events from
    /// last to first.
    /// </summary>
    void AddPegsBetweenDists(float first, float far){
        int count = GameHelper.instance.currentLevel.events.Count;
        while (count-- > 0) {
            var item = GameHelper.instance.currentLevel.events[count];
            if (item.time > first && item.time < far && item.type != "door") {
                AddPeg(item.time,item.type);
            }
        }
    }
    void UpdateAllPegs() {
        int count = pegs.Count;
        while (count-- > 0) {
            PlacePeg(pegs[count]);
        }
    }
    /// <summary>
    /// Door, best-distance and character pegs each have their own prefab and z offset; the
    /// character peg also swaps its sprite by character index, and unknown indices keep the prefab
    /// sprite. Any other nature loads "Peg" plus its name, hides the peg's hide child and
    /// subscribes to the GameMaster event of that name. Every peg is registered and placed at once.
    /// </summary>
    DistancePeg AddPeg(float doorDist, string nature="door") {
        Transform trans = null;
        if (nature == "door") {
            trans = ((GameObject)Instantiate(Resources.Load("Peg"))).transform;
            trans.parent = transform;
            Vector3 pos = trans.localPosition;
            pos.z = -0.01f;
            trans.localPosition = pos;
        }

        else if (nature == "distance") {
            trans = ((GameObject)Instantiate(Resources.Load("PegHiDistance"))).transform;
            trans.parent = transform;
            Vector3 pos = trans.localPosition;
            pos.z = -0.02f;
            trans.localPosition = pos;
        }else if (nature == "character") {
            trans = ((GameObject)Instantiate(Resources.Load("PegCharacter"))).transform;
            switch( GameHelper.instance.currentChar){
            case 0:
                    trans.FindChild("char").GetComponent<tk2dSprite>().SetSprite("ui_hud_distancemeter_burrito");
                    break;
                case 1:
                    trans.FindChild("char").GetComponent<tk2dSprite>().SetSprite("ui_hud_distancemeter_pineapple");
                    break;
                case 2:
                    trans.FindChild("char").GetComponent<tk2dSprite>().SetSprite("ui_hud_distancemeter_pollo");
                    break;
                default:
                    break;
            }
            trans.parent = transform;
            Vector3 pos = trans.localPosition;
            pos.z = -0.03f;
            trans.localPosition = pos;
        }else{
            trans = ((GameObject)Instantiate(Resources.Load("Peg"+nature))).transform;
            trans.parent = transform;
            Vector3 pos = trans.localPosition;
            pos.z = -0.03f;
            trans.localPosition = pos;
            Transform pg = trans;
            if(trans.FindChild("hide").GetComponent<Renderer>()){
                trans.FindChild("hide").GetComponent<Renderer>().enabled = false;
            }
            // Captures pg so the callback reaches this peg even after the peg is destroyed, where
            // OnPegReached returns early.
            GameMaster.caller.Listen(nature, ()=>OnPegReached(pg,nature));
            
        }
        
        DistancePeg distP = new DistancePeg(doorDist, trans);
        pegs.Add(distP);
        PlacePeg(distP);

        return distP;
    }
    
    /// <summary>
    /// Otherwise shows the hide child again and spawns a notification star just in front of it, one
    /// unit closer on z. The star then listens for the same event name.
    /// </summary>
    void OnPegReached(Transform pg,string nature){
        if (pg == null || nature == "RatingFlowBeginning") {
            return;
        }
        Transform hideReference = pg.FindChild("hide");
        if(hideReference.GetComponent<Renderer>()){
            hideReference.GetComponent<Renderer>().enabled = true;
        }
        GameObject star = Puppet.instantiate("ui/notificationStar", hideReference.position+new Vector3(0,0,-1));
        star.GetComponent<NotificationStar>().ListenToNaturesCall(nature);
    }
    
}

/// <summary>
/// Pairs a peg's distance with its transform; PlacePeg reads myDistance on every call, so changing
/// it and calling PlacePeg moves the peg.
/// </summary>
public class DistancePeg {
    /// <summary>
    /// Distance the whole Section has until it's reached (peg will remain until the door is reached)
    /// </summary>
    public float myDistance;
    public Transform trans;
    public DistancePeg(float myDistance, Transform trans) {
        this.trans = trans;
        this.myDistance = myDistance;
    }
}
