// The "Gameplay" scene: what Cameraman.Awake and a run find by name or type. The objects are made in the order
// Unity would wake them: everything that GameHelper.NewSession looks up first, the Cameraman last (its Awake starts
// the session). Gameplay puppets run in GameState.PLAY only, so a pause (BLANK) freezes them.
using Chronos;
using UnityEngine;

public static partial class GameplayScene
{
    // Where the ropes meet: the character rests here (MainChar.Start puts the bison at 25.9,-479.2) and flies from
    // the hook towards it on release (MainChar.OnMouseReleaseFling).
    public static readonly Vector3 RopeAnchor = new Vector3(25.93143f, -479.2234f, 129.5f);

    // The camera at the start: the ring in view, its floor (y -585) near the bottom (Cameraman.DoNotGoLower keeps it
    // at about y -158 or above).
    public static readonly Vector3 CameraStart = new Vector3(500f, -150f, -1000f);

    public static void Make()
    {
        // The world that scrolls (GameHelper.levelContainer): the environment, enemies and pegs go under it.
        GameObject levelMover = Build.Obj("LevelMover");
        // The cotton-candy sky layer, just under the sky line (MainChar.skyPosY - 200, as LevelEventMonitor puts it in
        // a rift); above the origin, so a sky pane.
        GameObject sky = Build.Obj("SkyCloudsCottonCandy", levelMover, typeof(BGPane));
        sky.transform.localPosition = new Vector3(0f, 3600f, 0f);
        // The ground point a pineapple hooks when no gummy is in reach (its x is set to the character's).
        Build.Obj("GrabMeIfNothing", levelMover).transform.localPosition = new Vector3(0f, -600f, 129.5f);

        // The ring, left behind as the world scrolls: the rope (its sprite's parent turns towards the hook, its
        // grandparent is the ring), the point the rope springs back from, and the opponent's spot (the real opponent
        // goes under the placeholder's parent.parent).
        GameObject ring = Build.Obj("Ring", levelMover);
        GameObject rope = Build.Obj("rope", ring);
        rope.transform.position = RopeAnchor;
        Build.Obj("ropeSprite", rope, typeof(tk2dSlicedSprite));
        GameObject comeback = Build.Obj("ropeComeback", ring);
        comeback.transform.position = RopeAnchor;
        GameObject opponentSpot = Build.Obj("opponentSpot", ring);
        opponentSpot.transform.position = new Vector3(560f, -480f, 130f);
        GameObject opponentSlot = Build.Obj("opponentSlot", opponentSpot);
        Build.Obj("opponentPlaceholder", opponentSlot, typeof(BasicRingOpponent));

        // The character's placeholder: NewSession takes its place and destroys it. Its Awake runs (so it has what
        // that reads), its Start too, before the destroy: without a ShadowCaster, Start just deactivates it.
        GameObject placeholder = Build.Obj("MainCharPlaceholder");
        placeholder.SetActive(false);
        placeholder.transform.position = RopeAnchor;
        placeholder.AddComponent<Puppet>();
        Build.Play(placeholder);
        placeholder.AddComponent<Timeline>();
        placeholder.AddComponent<FakeCollider>();
        placeholder.AddComponent<MainChar>();
        placeholder.SetActive(true);

        // The cameras. CamContainer is shaken (Shaker) and holds the game camera, which Cameraman moves in it.
        GameObject camContainer = Build.Obj("CamContainer", (Transform)null, typeof(Puppet), typeof(Shaker));
        Build.Play(camContainer);
        // BGPaneAdjust pins panes to the screen edges through this camera.
        Build.Obj("gameplayCam", camContainer, typeof(Camera)).transform.position = CameraStart;
        // The underground view of the drill, switched off by NewSession until a worm dives.
        Build.Obj("undergroundCam", camContainer, typeof(Camera)).transform.position = CameraStart;
        // The cake and blob views of the doors (Door keeps their start positions and moves them).
        GameObject both = Build.Obj("bothCameras", camContainer);
        // The cake camera's view carries the door's material (DoorGraphics.StartDoor).
        GameObject cakeCam = Build.Obj("cakeCam", both, typeof(Camera));
        Build.Obj("cakeView", cakeCam, typeof(MeshRenderer));
        Build.Obj("blobCam", both, typeof(Camera));

        // Speed lines at high speed (spawned under it).
        Build.Play(Build.Obj("SpeedLinesGen", (Transform)null, typeof(Puppet), typeof(SpeedLinesGen)));

        // The KO overlay: it moves under the camera (koScreen.Start); skew1 is the wipe, the clipped sprite the KO
        // letters in their own holder (hidden with it at the end).
        GameObject ko = Build.Obj("koScreen", (Transform)null, typeof(Puppet));
        Build.Obj("skew1", ko);
        GameObject koArt = Build.Obj("koArt", ko);
        Build.Obj("koWhite", koArt, typeof(tk2dClippedSprite));
        ko.AddComponent<koScreen>();

        PortalAndRift();
        // Last, the camera man: his Awake starts the session (GameMaster.SessionInitialize). He is "gameCamera",
        // whose Camera the panes, displays and world buttons use; his Camera is the one the launch reads the pointer
        // through.
        GameObject gameCamera = Build.Obj("gameCamera", camContainer);
        gameCamera.SetActive(false);
        gameCamera.transform.position = CameraStart;
        gameCamera.AddComponent<Puppet>();
        Build.Play(gameCamera);
        gameCamera.AddComponent<Timeline>();
        gameCamera.AddComponent<Camera>();
        gameCamera.AddComponent<tk2dCamera>();
        gameCamera.AddComponent<Cameraman>();
        gameCamera.SetActive(true);
    }

}
