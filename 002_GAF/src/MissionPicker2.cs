/*
 * Keeps a static lineup of three mission slots, each a MissionSlot2 that may hold one Mission2.
 * FillMissionLineup first makes sure the slot objects exist. For each index it then reuses the
 * mission already there, or the one MissionMaster2 has saved for that index. If neither exists, it
 * asks MissionMaster2.PickMission for a new one. Collecting a mission empties its index so the
 * next fill replaces it. Reset builds new slot objects, so anything holding an old slot must fetch
 * it again through GetSlot.
 */
using UnityEngine;
using DG.Tweening;

public class MissionPicker2
{
    public const int numberOfMissions = 3;
    public static bool showMissions = true;

    static Mission2[] activeMissions = new Mission2[numberOfMissions];
    static MissionSlot2[] slots = new MissionSlot2[numberOfMissions];
    static bool slotsStarted = false;

    public static void FillMissionLineup()
    {
        startSlots();
        // Walks the indices from high to low: 2, 1, 0.
        int i = activeMissions.Length;
        while (i-- > 0)
        {
            Mission2 possiblyCompleted = GetMissionThatBelongsToSlot(i);
            if (possiblyCompleted == null)
                AssignMissionToSlot(i);
            else
            {
                // Stored again because the mission may have come from MissionMaster2's saved
                // records rather than from this array.
                activeMissions[i] = possiblyCompleted;
                possiblyCompleted.PairWithSlot(slots[i]);
            }
        }
    }

    static void startSlots()
    {
        if (slotsStarted)
            return;

        slotsStarted = true;
        int i = slots.Length;
        while (i-- > 0)
        {
            slots[i] = new MissionSlot2();
        }
    }

    /// <summary>
    /// A null from PickMission means nothing can be assigned, so the slot's mission is cleared and
    /// a strip bound to it will hide itself.
    /// </summary>
    static  void AssignMissionToSlot(int i)
    {
        Mission2 mission = MissionMaster2.PickMission();
        if (mission != null)
        {
            mission.data.slotIndex = i;
            activeMissions[i] = mission;
            mission.PairWithSlot(slots[i]);
        }
        else
            slots[i].mission = null;
    }

    /// <summary>
    /// True as soon as any of the three indices holds a mission.
    /// </summary>
    public static bool hasMission
    {
        get
        {
            int i = activeMissions.Length;
            while (i-- > 0)
            {
                if (activeMissions[i] != null)
                    return true;
            }

            return false;
        }
    }

    public static bool hasMissionAccomplished
    {
        get
        {
            int i = activeMissions.Length;
            while (i-- > 0)
            {
                if (activeMissions[i] != null && activeMissions[i].data.state == Mission2State.accomplished)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Checks the lineup first, then any saved record whose slotIndex matches. That lets a mission
    /// assigned before a reload return to the same position.
    /// </summary>
    static Mission2 GetMissionThatBelongsToSlot(int slot)
    {
        Mission2 mission = activeMissions[slot];
        if (mission != null)
            return mission;

        int i = MissionMaster2.activeMissions.Count;
        while (i-- > 0)
        {
            if (MissionMaster2.activeMissions[i].slotIndex == slot)
                return MissionMaster2.Get(MissionMaster2.activeMissions[i].id);
        }
        return null;
    }

    public static void CollectAchievedMissions()
    {
        int i = activeMissions.Length;
        while (i-- > 0)
        {
            Mission2 mission = activeMissions[i];
            if (mission != null && mission.state == Mission2State.accomplished)
            {
                CollectMission(mission);
            }
        }
    }

    /// <summary>
    /// Clearing slotsStarted makes startSlots build new MissionSlot2 objects instead of returning
    /// early.
    /// </summary>
    public static void Reset()
    {
        activeMissions = new Mission2[numberOfMissions];
        slotsStarted = false;
        startSlots();
    }

    /// <summary>
    /// Creates the slots on first use. The index must be 0 to 2.
    /// </summary>
    public static MissionSlot2 GetSlot(int slot)
    {
        startSlots();
        return slots[slot];
    }

    /// <summary>
    /// The index comes from the mission's own data.slotIndex, which AssignMissionToSlot set when
    /// the mission was placed.
    /// </summary>
    public static void CollectMission(Mission2 miss)
    {
        activeMissions[miss.data.slotIndex] = null;
        miss.GetCollected();
    }

    public static void Reload()
    {
        Reset();
        FillMissionLineup();
    }
}
