// The portal to the rift in the "Gameplay" scene: PortalGraphic opens or closes it as Progress.portalOpen
// says (and as FPI.TogglePortal's openPortal/closePortal events say), and once the run is under way the world
// carries it left: crossing x 0 takes the run into the rift (GameHelper.GotoRift).
using GAF.Core;
using UnityEngine;

public static partial class GameplayScene
{
    static void PortalAndRift()
    {
        // Built inactive so PortalGraphic wakes with its inspector fields set. It lies ahead of the ring, past the
        // opponent (x 560) and the point where a launch that misses him starts the run (x 740); the place is chosen
        // here (the scene held it).
        GameObject portal = Build.Obj("Portal", GameObject.Find("LevelMover"));
        portal.SetActive(false);
        portal.transform.localPosition = new Vector3(1500f, 0f, 0f);
        portal.AddComponent<Puppet>();
        Build.Play(portal);
        // The portal's clip: its sequences (opening, closing, closedSlow, closedFast) are the stand-in's
        // placeholders, as no art is here and nothing listens to their frames.
        GameObject clip = Build.Obj("GAFPortal", portal, typeof(GAFMovieClip), typeof(MovieClip));
        clip.GetComponent<MovieClip>().clip = clip.GetComponent<GAFMovieClip>();
        PortalGraphic p = portal.AddComponent<PortalGraphic>();
        p.GAFPortal = clip.GetComponent<MovieClip>();
        p.portalMask = Build.Obj("portalMask", portal);
        p.portalCam = Build.Obj("portalCam", portal);
        portal.SetActive(true);
    }
}
