// The missions (FPM.StartMissions): the three mission strips, one per slot, on the debrief's missions screen and on
// the pause page (shown on "ShowMissionStrips"; their pages make them), and the achievements page, opened from the hub.
using I2.Loc;
using UnityEngine;

public static partial class BootScene
{
    static void Missions()
    {
        // The achievements page: a pack the UI preloads (FPI.Start); its button closes it.
        Build.Prefab("sc_achievements", p =>
        {
            Btn("bt_closeAchievements", p, "HideMe", 10, 10);
            Page(p, null);
        }, typeof(UIPack));
        Btn("bt_achievements", ui.transform.FindChild("sc_hub").gameObject, "ShowAchievements", 6, 12);
    }

    // A strip per slot: the mission's description and its progress. Where the strips lie is chosen here (the
    // inspector held it); a collected mission's reward cards spring from its strip. A strip wakes as the scene loads,
    // before its page hides itself (it is made in the page's fill): from then on it listens for "ShowMissionStrips"
    // and hides while its slot is empty (MissionStrip2), and its parts are awake when it first shows a mission.
    static void MissionStrips(GameObject page)
    {
        for (int slot = 0; slot < MissionPicker2.numberOfMissions; slot++)
        {
            GameObject strip = Build.Obj("missionStrip" + slot, page);
            strip.transform.localPosition = new Vector3(0f, 300f - 150f * slot, 0f);
            Build.Obj("description", strip, typeof(tk2dTextMesh), typeof(Localize), typeof(MissionDescription));
            Build.Obj("progress", strip, typeof(tk2dTextMesh), typeof(MissionProgress));
            Build.Field(strip.AddComponent<MissionStrip2>(), "slot", slot);
        }
    }
}
