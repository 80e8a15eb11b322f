// The prefabs the game loads by Resources path, with the components their users fetch. A path whose object no code
// reaches into stays a blank placeholder (missing art). Gameplay puppets run in GameState.PLAY only, so a pause
// (BLANK) freezes them.
using System;
using Chronos;
using GAF.Core;
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
        // The sound system LoadAudioController instantiates once, at boot.
        Build.Prefab("AudioController", null, typeof(AudioController));
        Characters();
        Opponents();
        DistancePegs();
    }

    // ---- the characters (GameHelper.NewSession instantiates the current one; the scene holds a placeholder) ----

    static void Characters()
    {
        Character("burritoBison", c => c.isBison = true);
        Character("pineapple", c => c.isPineapple = true);
        Character("pollo", c => c.isPollo = true);
    }

    static void Character(string path, Action<MainChar> kind)
    {
        Build.Prefab(path, go =>
        {
            Play(go);
            // The body's collider: the floor is at -635 + radius (MainChar.floorY).
            go.GetComponent<FakeCollider>().radius = 50f;
            go.layer = 8;
            kind(go.GetComponent<MainChar>());

            // The body: its animator plays the character's clips, its renderer hides it in the cotton candy.
            Sprite("body", go, true);
            // The ground shadow ShadowCaster copies (a prefab of its own in the game; kept here, inactive).
            GameObject shadow = Sprite("shadow", go);
            shadow.SetActive(false);
            Build.Field(go.GetComponent<ShadowCaster>(), "ShadowOriginal", shadow);

            // The rope's hook (shown while in the ring) and the stomp rockets.
            Build.Obj("ropeHook", go).SetActive(false);
            Build.Obj("rocket1", go, typeof(FXRocketFlame));
            Build.Obj("rocket2", go, typeof(FXRocketFlame));
            // The cotton-candy cloud, shown while in it.
            GameObject cotton = Sprite("CottonCandyOver", go);
            cotton.AddComponent<Animator>();
            cotton.SetActive(false);
            // The bison's free-fall stomp.
            Build.Obj("FreeFallStompFX", go, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            // The cop that holds the character when the police stops it.
            Build.Obj("policeHurtMC", go).SetActive(false);
            // Particles: the dust (with its collision planes) and the cake crumbs.
            Build.Obj("particler", go, typeof(ParticleSystem));
            GameObject cake = Build.Obj("cakeParticles", go);
            Build.Obj("crumbs", cake, typeof(ParticleSystem));
            // Where the power-up states attach their effects.
            foreach (string anchor in new[] { "AnchorBoucaneAfterBurn", "AnchorEndBoucaneSlide", "AnchorFireworkBoucane",
                "AnchorParticlesWizard", "AnchorBalloonFlated", "AnchorPunchGlove" })
                Build.Obj(anchor, go);
            Build.Obj("HoneyReal", go).SetActive(false);
            if (go.GetComponent<MainChar>().isPineapple)
            {
                // The pineapple's hook and its rope.
                GameObject hook = Build.Obj("HookVisual", go);
                Build.Obj("hook", hook);
                Sprite("rope", hook);
                hook.AddComponent<HookVisual>();
            }
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(ParticlePuppet), typeof(MainChar), typeof(ShadowCaster));
    }

    // ---- the ring opponents (GameHelper.LoadOpponent: enemies/00_opponents/ + CharacterStats.opponents) ----

    static void Opponents()
    {
        Opponent<GummyAnnouncerOpponent>("AnnouncerGummyIdle");
        Opponent<GummyAnnouncerOpponent>("AnnouncerGummy");
        Opponent<Unknown1Opponent>("Bernerds");
        Opponent<BunnyOpponent>("ChocolateBunny");
        Opponent<IceCreamWizardOpponent>("IceCreamWizard");
        Opponent<MechaGummyAnnouncerOpponent>("MechaAnnouncerGummy");
    }

    // An opponent: its GAF clip (the stance comes from its frame events), its timeline and the collider the
    // character hits (layer 10, reporting to the opponent).
    static void Opponent<T>(string name) where T : BasicRingOpponent
    {
        Build.Prefab("enemies/00_opponents/" + name, go =>
        {
            Play(go);
            go.GetComponent<MovieClip>().clip = go.GetComponent<GAFMovieClip>();
            // The body, standing on the ring floor: its middle is some 130 above the opponent's feet.
            GameObject coll = Build.Obj("coll", go, typeof(FakeCollider));
            coll.layer = 10;
            coll.transform.localPosition = new Vector3(0f, 130f, 0f);
            FakeCollider c = coll.GetComponent<FakeCollider>();
            c.radius = 150f;
            c.attachedRigidbody = go.transform;
        }, typeof(Puppet), typeof(Timeline), typeof(GAFMovieClip), typeof(MovieClip), typeof(T));
    }

    // ---- the distance meter's pegs (DistanceLine.AddPeg): "Peg" (doors) and "PegHiDistance" stay blank ----

    static void DistancePegs()
    {
        // The character's peg shows the current character's face.
        Build.Prefab("PegCharacter", go => Sprite("char", go));
        // An event's peg holds the mark it reveals when the event is reached (Level1's special events).
        foreach (string nature in new[] { "UnlockPinata", "NewCharPineapple", "UnlockLuck", "UnlockCopControl", "UnlockStrength",
            "RatingFlowBeginning", "NewCharPollo", "ThirdDoorPassed", "UnlockLuckyGummy" })
            Build.Prefab("Peg" + nature, go => Sprite("hide", go));
    }

    // ---- helpers ----

    // A gameplay puppet: it runs while the game is being played, not while it is paused.
    static void Play(GameObject go)
    {
        go.GetComponent<Puppet>().activeState = GameState.PLAY;
    }

    static GameObject Sprite(string name, GameObject parent, bool animated = false)
    {
        GameObject go = Build.Obj(name, parent, typeof(tk2dSprite));
        if (animated) go.AddComponent<tk2dSpriteAnimator>();
        return go;
    }
}
