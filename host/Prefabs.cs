// The prefabs the game loads by Resources path, with the components their users fetch. A path whose object no code
// reaches into stays a blank placeholder (missing art). Gameplay puppets run in GameState.PLAY only, so a pause
// (BLANK) freezes them.
using System;
using Chronos;
using GAF.Core;
using UnityEngine;

public static partial class Prefabs
{
    // The layer of what the character hits (BasicSimpleEntity.Touch attacks only on it).
    const int Hittable = 10;

    public static void Register()
    {
        // (The sound system "AudioController" and the distance meter's pegs "Peg*" are registered with the first
        // scene, BootScene.)
        Save();
        Characters();
        Opponents();
        BestDistanceMarker();
        DistanceRewards();
        Doors();
        Enemies();
        Fairies();
        EnemyDebris();
        Effects();
        AssetBundleDatabase();
        BonusTicket();
        Ending();
        PinataPrefabs();
        SpecialGummies();
    }

    // ---- a new save's values: the components of the `_save_` object (SaveObject.Initialize("_save_")) ----

    // The values its inspector held, chosen here: the sound and the music at full volume, the missions unlocked,
    // and the last boss at full health (LastBoss.bossHealth).
    static void Save()
    {
        Build.Prefab("_save_", go =>
        {
            Settings settings = go.GetComponent<Settings>();
            settings.SFXVol = 1f;
            settings.BGMVol = 1f;
            Progress progress = go.GetComponent<Progress>();
            progress.missionsUnlocked = true;
            progress.lastBossHealth = LastBoss.bossHealth;
        }, typeof(Progress), typeof(Settings));
    }

    // ---- the characters (GameHelper.NewSession instantiates the current one; the scene holds a placeholder) ----

    static void Characters()
    {
        Character("burritoBison", c => c.isBison = true);
        Character("pineapple", c => c.isPineapple = true);
        Character("pollo", c => c.isPollo = true);
    }

    // The character's own sprite and animator are on it (its renderer is hidden in a door or the cotton candy).
    static void Character(string path, Action<MainChar> kind)
    {
        Build.Prefab(path, go =>
        {
            Build.Play(go);
            // The body's collider: the floor is at -635 + radius (MainChar.floorY).
            go.GetComponent<FakeCollider>().radius = 50f;
            kind(go.GetComponent<MainChar>());

            // The ground shadow ShadowCaster copies (a prefab of its own in the game; kept here, inactive).
            GameObject shadow = Sprite("shadow", go);
            shadow.SetActive(false);
            Build.Field(go.GetComponent<ShadowCaster>(), "ShadowOriginal", shadow);

            // The rope's hook (shown while in the ring) and the stomp rockets' flames (shown while stomping).
            Build.Obj("ropeHook", go).SetActive(false);
            Build.Obj("rocket1", go, typeof(tk2dSprite), typeof(FXRocketFlame)).SetActive(false);
            Build.Obj("rocket2", go, typeof(tk2dSprite), typeof(FXRocketFlame)).SetActive(false);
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
            for (int i = 0; i < 6; i++) Build.Obj("crumbs" + i, cake, typeof(ParticleSystem));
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
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(ParticlePuppet), typeof(tk2dSprite), typeof(tk2dSpriteAnimator),
            typeof(MainChar), typeof(ShadowCaster));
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
    // character hits (reporting to the opponent).
    static void Opponent<T>(string name) where T : BasicRingOpponent
    {
        Build.Prefab("enemies/00_opponents/" + name, go =>
        {
            Build.Play(go);
            go.GetComponent<MovieClip>().clip = go.GetComponent<GAFMovieClip>();
            StanceClip(go);
            // The body, standing on the ring floor: its middle is some 130 above the opponent's feet.
            GameObject coll = Build.Obj("coll", go, typeof(FakeCollider));
            coll.layer = Hittable;
            coll.transform.localPosition = new Vector3(0f, 130f, 0f);
            FakeCollider c = coll.GetComponent<FakeCollider>();
            c.radius = 150f;
            c.attachedRigidbody = go.transform;
        }, typeof(Puppet), typeof(Timeline), typeof(GAFMovieClip), typeof(MovieClip), typeof(T));
    }

    // ---- the best distance's marker along the track (MainChar.StartBestDist), with its record texts ----

    static void BestDistanceMarker()
    {
        Build.Prefab("Backgrounds/HiDistanceField", go =>
        {
            HiDistance h = go.GetComponent<HiDistance>();
            h.newRecordgo = Build.Obj("newRecord", go);
            h.distance = Build.Text("distance", go);
            h.distance2 = Build.Text("distance2", go);
        }, typeof(Puppet), typeof(HiDistance));
    }

    // ---- the rewards along the track (LevelEventMonitor.spawnBonus: DistanceRewards/ + Level1's event type) ----

    static void DistanceRewards()
    {
        Reward<UnlockPinataLevelEvent>("UnlockPinata");
        Reward<PineappleLevelEvent>("NewCharPineapple");
        Reward<UnlockLuckLevelEvent>("UnlockLuck");
        Reward<UnlockCopControlLevelEvent>("UnlockCopControl");
        Reward<UnlockStrenghtLevelEvent>("UnlockStrength");
        Reward<RatingFlowBeginningLevelEvent>("RatingFlowBeginning");
        Reward<PolloLevelEvent>("NewCharPollo");
        Reward<ThirdDoorPassedLevelEvent>("ThirdDoorPassed");
        Reward<UnlockLuckyGummyLevelEvent>("UnlockLuckyGummy");
    }

    // A reward the character passes: it records the event when it reaches the character (LevelEventItem).
    static void Reward<T>(string type) where T : LevelEventItem
    {
        Build.Prefab("DistanceRewards/" + type, Build.Play, typeof(Puppet), typeof(T));
    }

    // ---- the doors along the track (LevelEventMonitor.spawnDoor: Doors/Door + step; preloaded by NewSession) ----

    static void Doors()
    {
        for (int i = 1; i <= 6; i++) Door("Doors/Door" + i);
        // What a door's cake holds (CakePartManager.assetLookup): a bomb, cash, a chest piece; the character carving
        // near one sets it off.
        Build.Prefab("Doors/DoorBomb", Build.Play, typeof(Puppet), typeof(BombInDoor));
        Build.Prefab("Doors/DoorCash", Build.Play, typeof(Puppet), typeof(CashInDoor));
        Build.Prefab("Doors/DoorChestPiece", Build.Play, typeof(Puppet), typeof(ChestInDoor));
        // The pieces the character breaks off on the way out.
        Build.Prefab("Doors/doorBreak", Build.Play, typeof(Puppet), typeof(NormalParticleExplosion));
    }

    // A door: a wall of cake (CakePartManager carves it, DoorGraphics draws what is left) some 900 deep, whose
    // back the character leaves by; its collider clears the gummies it passes; its collision plane stops particles.
    static void Door(string path)
    {
        Build.Prefab(path, go =>
        {
            Build.Play(go);
            go.GetComponent<FakeCollider>().radius = 100f;
            Build.Obj("back", go).transform.localPosition = new Vector3(900f, 0f, 0f);
            Build.Obj("particleCollider", go, typeof(RegisterMeToParticleColliders));
            // The cake from the ground up to the sky line, 3 sections wide and 14 high (CakePartManager.steps).
            GameObject cake = Build.Obj("cake", go, typeof(MeshRenderer), typeof(DoorGraphics), typeof(CakePartManager));
            cake.transform.localPosition = new Vector3(0f, -650f, 0f);
            cake.GetComponent<MeshRenderer>().localBounds = new Bounds(new Vector3(450f, 2200f, 0f), new Vector3(900f, 4400f, 0f));
        }, typeof(Puppet), typeof(FakeCollider), typeof(Door));
    }

    // ---- the gummies (NormalSpawner, and Level1's special spawners for a new player) ----

    static void Enemies()
    {
        // The stream: walkers, flyers (from the second half of the ramp) and cops.
        Enemy<BasicEnemy>("enemies/01_base/basic1", true, SpecialEnemyType.none, e => e.isBasicColor = true);
        Enemy<BasicEnemy>("enemies/01_base/flyingBasic1", false, SpecialEnemyType.none, e => e.isBasicColor = true);
        Enemy<BasicEnemy>("enemies/01_base/police", true, SpecialEnemyType.police, e => e.isPolice = true);
        // Cash carriers and bombs (bonus and speed-boost spawners).
        Enemy<EnemyCash>("enemies/01_base/cashWalker", true, SpecialEnemyType.cash);
        Enemy<EnemyCash>("enemies/01_base/cashFlying", false, SpecialEnemyType.airCash);
        Enemy<EnemyExploder>("enemies/01_base/explosiveWalker", true, SpecialEnemyType.explosive);
        // The flying bomb flaps its wings (EnemyExploder.Awake).
        GameObject flyingBomb = Enemy<EnemyExploder>("enemies/01_base/explosiveFlying", false, SpecialEnemyType.airExplosive);
        Build.Obj("wing", Build.Obj("inside", flyingBomb), typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
    }

    // A gummy: it moves on its own timeline, the character hits its collider (on itself), it has a sprite to tint
    // and an animator for its run. A special one's effect is what the character gets from it.
    static GameObject Enemy<T>(string path, bool ground, SpecialEnemyType effect, Action<T> more = null) where T : BasicEnemy
    {
        return Build.Prefab(path, go =>
        {
            Build.Play(go);
            go.layer = Hittable;
            go.GetComponent<FakeCollider>().radius = ground ? 45f : 40f;
            Sprite("body", go, true);
            T e = go.GetComponent<T>();
            e.isGroundEnemy = ground;
            e.specialEffect = effect;
            e.isSpecial = effect != SpecialEnemyType.none;
            // The splatter's colour (a transparent one means no splatter). The basic ones are tinted from colors, by
            // door step, or in a rift by the rift's gummy colours (Progress.riftGummyColor1/2, up to 13).
            e.splurtColor = Color.white;
            e.colors = new Color[14];
            for (int i = 0; i < e.colors.Length; i++) e.colors[i] = Color.white;
            if (more != null) more(e);
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(T));
    }

    // The pieces a dead gummy scatters (GameHelper.spawnParticles): a particle burst that pools itself.
    static void EnemyDebris()
    {
        foreach (string part in new[] { "cashWalkerPart", "cashFlyingPart", "explosiveWalkerPart", "explosiveFlyingPart", "PolicePartDead",
            "BombParticle", "CottonCandyPart", "CottonCandyImpactPart", "CottonCandyImpactOozePart", "PinataParticleGrab", "PinataParticle" })
            Build.Prefab("enemies/02_particles/" + part, Build.Play, typeof(Puppet), typeof(NormalParticleExplosion));
    }

    // ---- the buddies the consumables bring along (MainChar.SpawnFairies); they follow the character ----

    static void Fairies()
    {
        Fairy<Tacorazzi>("fairies/Tacorazzi");
        Fairy<RocketFuel>("fairies/RocketFuel");
        // The chili bomb flies while the game is held in Destroyed (ChiliBomb.OnUseBomb), so it runs then too.
        GameObject chili = Fairy<ChiliBomb>("fairies/ChiliBomb");
        Puppet p = chili.GetComponent<Puppet>();
        p.activeState = GameState.Multi;
        p.activeStates = new[] { GameState.PLAY, GameState.Destroyed };
        // The money pal hangs from its balloon (PayPals swings "pal" behind "palBehind").
        GameObject pals = Fairy<PayPals>("fairies/Paypals");
        Build.Obj("pal", pals).transform.localPosition = new Vector3(0f, -60f, 0f);
        Build.Obj("palBehind", pals);
    }

    static GameObject Fairy<T>(string path) where T : Fairy
    {
        return Build.Prefab(path, Build.Play, typeof(Puppet), typeof(tk2dSprite), typeof(T));
    }

    // ---- the character's effects (MainCharEffects/...) ----

    static void Effects()
    {
        // Coins fly out of a kill and back to the character, who banks them (Currency).
        Build.Prefab("MainCharEffects/currency", Build.Play, typeof(Puppet), typeof(Timeline), typeof(tk2dSprite), typeof(Currency));
        // Explosions kill the gummies in their radius and pay for them (Explosion); they end with their animation.
        Explosion("MainCharEffects/stompExplosion", 150f, true);
        Explosion("MainCharEffects/burritoStompExplosion", 180f, true);
        Explosion("MainCharEffects/ExplosionSmall", 120f, false);
        Explosion("MainCharEffects/ExplosionMid", 200f, false);
        Explosion("MainCharEffects/ExplosionBig", 300f, false);
        Explosion("MainCharEffects/ExplosionSoft", 160f, false);
        // The cotton-candy crash: its explosion keeps exploding what comes in, and boulders of cotton roll on.
        Explosion("MainCharEffects/cottonExplosion", 250f, false).GetComponent<Explosion>().isCottonExplosion = true;
        Build.Prefab("MainCharEffects/CottonBoulder", go =>
        {
            Build.Play(go);
            go.GetComponent<FakeCollider>().radius = 60f;
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(tk2dSprite), typeof(CottonExplosionBoulders));
        // Splatters slide along with the kill and pool when their particles are done.
        foreach (string splurt in new[] { "EnemySplurt", "EnemySplurtDoor", "EnemySplurtStompSlide", "EnemyExplosionSplurt",
            "EnemyExplosionByCottonSplurt", "SplurtWizard" })
            Build.Prefab("MainCharEffects/" + splurt, go =>
            {
                Build.Play(go);
                go.GetComponent<EnemySplurt>().isDoor = splurt == "EnemySplurtDoor";
            }, typeof(Puppet), typeof(Timeline), typeof(ParticleSystem), typeof(UnityParticleExplosion), typeof(EnemySplurt));
        // Smoke of the stomp rockets, the slide and the landing: particles the character pools, or that pool
        // themselves when done.
        foreach (string smoke in new[] { "boucaneBurst", "boucaneAfterBurn", "boucaneFinishSlide", "SplurtBoucaneHitGround",
            "BoucaneDieOnPolice" })
            Build.Prefab("MainCharEffects/" + smoke, Build.Play, typeof(Puppet), typeof(ParticleSystem), typeof(ParticlePuppet),
                typeof(UnityParticleExplosion));
        // A cash gummy's bag: it flies under the camera, pops and pays in bursts; the run waits for it to finish.
        Bag<CashBag>("MainCharEffects/CashBag");
        // The cash a door holds comes in the same kind of bag.
        Bag<CashBag>("MainCharEffects/CashBagDoor");
        // The amount a bag pops, flying off the screen.
        Build.Prefab("MainCharEffects/popup", go =>
        {
            Build.Play(go);
            Build.Text("amount", go);
        }, typeof(Puppet), typeof(Popup));
        // A stomp puck won back: it pops up and flies into the character (StompPuckShow).
        Build.Prefab("MainCharEffects/stompPuckShow", Build.Play, typeof(Puppet), typeof(StompPuckShow));
        // The star an unlock earns: it pops on the screen and goes to the tray of stars (a kind of cash bag).
        Build.Prefab("ui/notificationStar", go =>
        {
            Build.Play(go);
            go.GetComponent<NotificationStar>().posToGo = new Vector2(0f, 200f);
        }, typeof(Puppet), typeof(Timeline), typeof(tk2dSprite), typeof(NotificationStar));
        // The glow a star leaves when it is cashed in (a big one for a new character).
        Build.Prefab("ui/card_glow", null, typeof(Puppet), typeof(UIReactionExpandMeBrief));
        // Speed lines stream past at high speed and fade (SpeedLine).
        Build.Prefab("MainCharEffects/SpeedLineFX", Build.Play, typeof(Puppet), typeof(tk2dSprite), typeof(SpeedLine));
    }

    // A bag (CashBag or a kind of it) that flies to a point under the camera and pops.
    static GameObject Bag<T>(string path) where T : CashBag
    {
        return Build.Prefab(path, go =>
        {
            Build.Play(go);
            Sprite("bag", go);
            go.GetComponent<T>().posToGo = new Vector2(0f, 150f);
        }, typeof(Puppet), typeof(Timeline), typeof(T));
    }

    static GameObject Explosion(string path, float radius, bool stomp)
    {
        return Build.Prefab(path, go =>
        {
            Build.Play(go);
            go.GetComponent<FakeCollider>().radius = radius;
            go.GetComponent<Explosion>().isStompExplosion = stomp;
            Sprite("blast", go, true);
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(Explosion));
    }

    // ---- helpers ----


    static GameObject Sprite(string name, GameObject parent, bool animated = false)
    {
        GameObject go = Build.Obj(name, parent, typeof(tk2dSprite));
        if (animated) go.AddComponent<tk2dSpriteAnimator>();
        return go;
    }
}
