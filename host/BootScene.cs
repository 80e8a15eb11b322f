// The first scene: the scheduler, the services, the audio loader and the UI root with FPI, its pages, items and
// buttons, found by the game's code by name.
using UnityEngine;

public static class BootScene
{
    public static void Make()
    {
        // The scheduler wakes first, as the game's script order wants.
        Build.Obj("PuppetMaster", (Transform)null, typeof(PuppetMaster));
    }
}
