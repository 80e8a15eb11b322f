// The ring's opponents' clips, the HUD's no-stomp shake and ally call, and the story's end: the last boss and the
// allies who come for the ending.
using GAF.Assets;
using GAF.Core;
using System.Linq;
using UnityEngine;

public static partial class Prefabs
{
    // An opponent's clip plays its stance loop by itself (BasicRingOpponent listens for the stances): normal for a
    // second, open (a perfect launch), normal again, then defend (the character is electrocuted), at 30 frames a
    // second. It also has the sequences the opponent plays: hit, and paparazziLoop for the taco pepper's photo.
    // The loop's timing is chosen here (the clips held it).
    static void StanceClip(GameObject go)
    {
        GAFAnimationAsset asset = BootScene.GafAsset(new[] { "Default", "hit", "paparazziLoop" }, null, 90);
        Event(asset, "Default", 0, "normal");
        Event(asset, "Default", 30, "open");
        Event(asset, "Default", 50, "normal");
        Event(asset, "Default", 70, "defend");
        GAFMovieClip clip = go.GetComponent<GAFMovieClip>();
        clip.asset = asset;
        clip.settings.playAutomatically = true;
    }

    static void Ending()
    {
        // The last boss (MainCharStateEnding spawns it ahead when Progress.lastBossHealth is above 0): its clip idles,
        // is kicked back by a hit and asks whether to stop ("askForStop") near the end of it, and explodes
        // ("explodeForReal" sends the character on). Its children are the character in each of the clip's two
        // holds; charPosTransform is where it keeps the character (chosen here, just in front of it).
        Build.Prefab("enemies/00_opponents/lastBoss", go =>
        {
            Build.Play(go);
            GameObject mc = Build.Obj("clip", go, typeof(GAFMovieClip), typeof(MovieClip));
            GAFAnimationAsset asset = BootScene.GafAsset(new[] { "Default", "kickback", "explode" }, null, 60);
            Event(asset, "kickback", 50, "askForStop");
            Event(asset, "explode", 50, "explodeForReal");
            GAFMovieClip clip = mc.GetComponent<GAFMovieClip>();
            clip.asset = asset;
            clip.settings.playAutomatically = true;
            mc.GetComponent<MovieClip>().clip = clip;
            foreach (string child in new[] { "10_36", "11_37", "12_38", "16_42", "17_43", "18_44" })
                Build.Obj(child, mc).SetActive(false);
            GameObject hold = Build.Obj("charPos", go);
            hold.transform.localPosition = new Vector3(-200f, 0f, 0f);
            go.GetComponent<LastBoss>().charPosTransform = hold.transform;
        }, typeof(Puppet), typeof(LastBoss));

        // The two other characters, who slide in beside the one who finished the story (MainChar.SpawnMyAllies).
        foreach (string ally in new[] { "polloForEnding", "burritoBisonForEnding", "pineappleForEnding" })
            Build.Prefab("MainCharEffects/" + ally, null, typeof(Puppet), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(CharForEnding));
    }

    // An event raised on a frame of a sequence (counted from its first frame).
    static void Event(GAFAnimationAsset asset, string sequence, uint frame, string name)
    {
        BootScene.ClipEvent(asset, asset.sequences.Find(s => s.name == sequence).startFrame + frame, name);
    }
}

public static partial class BootScene
{
    static void RingHud()
    {
        // The stomp meter shakes and sounds when a tap finds no stomp left (ShakeWhenNoStomp, with its Shaker and
        // the meter's PucksCollection).
        GameObject pucks = ui.transform.FindChild("hud_pucks").gameObject;
        pucks.AddComponent<Puppet>();
        pucks.AddComponent<Shaker>();
        pucks.AddComponent<ShakeWhenNoStomp>();
        // Calls the next ally in the run (FPI.CallNewChar).
        Btn("bt_callAlly", ui.transform.FindChild("hud_cashThisRun").gameObject, "CallNewChar", 1, 0);
    }
}

public static partial class Program
{
    // What the player hears: the sounds playing now (a sound plays for a second), by name.
    static string Sounds()
    {
        return "sounds: " + string.Join(", ", AudioController.GetPlayingAudioObjectsInCategory("SFX").Select(a => a.audioID));
    }
}
