// The missions (FPM.StartMissions): the three mission strips, one per slot, on the debrief's missions screen and on
// the pause page (shown on "ShowMissionStrips"; their pages make them), the mission icons of the run's HUD, and the
// achievements page, opened from the hub.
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
        }, typeof(UIPack), typeof(UIControl));
        Btn("bt_achievements", UIChild("sc_hub/buttons"), "ShowAchievements", 6, 12);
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

    // A mission icon per slot on the run's HUD, shown on "showMissionIcons" (GameHelper.ShowMeter) and hidden while its
    // slot is empty (MissionIcon), with its parts: the mission's picture, its progress fill, the flash and the count
    // left that pop on progress, the failed mark and the tier. The parts are made first, so the icon finds them as it
    // wakes; where the icons lie is chosen here.
    static void MissionIcons(GameObject page)
    {
        for (int slot = 0; slot < MissionPicker2.numberOfMissions; slot++)
        {
            GameObject icon = Build.Obj("missionIcon" + slot, page);
            icon.transform.localPosition = new Vector3(600f + 120f * slot, 460f, 0f);
            Build.Obj("picture", icon, typeof(tk2dSprite), typeof(MissionDisplayPicture));
            Build.Obj("progressFill", icon, typeof(tk2dClippedSprite), typeof(MissionProgressPercentSprite));
            Build.Obj("flash", icon, typeof(tk2dSprite), typeof(MissionDisplayFlash));
            Build.Obj("left", icon, typeof(tk2dTextMesh), typeof(MissionPopLeft));
            Build.Obj("failed", icon, typeof(tk2dSprite), typeof(MissionFailIcon));
            Build.Obj("tier", icon, typeof(tk2dTextMesh), typeof(MissionTier));
            Build.Field(icon.AddComponent<MissionIcon>(), "slot", slot);
        }
    }
}
