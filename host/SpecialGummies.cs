// The special gummies (Level1's spawn lists: SpecialSpawner) and what their power-up states (MainCharStatePogo,
// Barrel, Flappy, Drill, InfiniteStomp, HoneyPot, Firework) spawn and fetch components from. A path whose object no
// code reaches into stays a blank placeholder (missing art): fireworkAlone, BigSmackExplosion, wizardChestBoucane.
// FlappyGate/FlappyGateLast are spawned only by FlappySpawner, which nothing instantiates, so they stay blank too.
// Collider radii, the anchors' offsets and where the chest flies to are chosen here: the inspector held them.
using Chronos;
using UnityEngine;

public static partial class Prefabs
{
    // The power-up gummies outrank the basic ones (BasicEnemy.init2 gives those 2), so a landing among several picks
    // the special one (MainChar.checkEnemyToKill); all share one rank, so a power-up runs to its end before another
    // takes over (EnterSpecial needs a higher one). Chosen here: the inspector held it.
    const int PowerUp = 3;

    static void SpecialGummies()
    {
        // The gummies. The punch-glove pogo hops on its glove; the cactus (a pogo kind) on its balloon.
        Build.Obj("punchGlove", Special<EnemyPogo>("enemies/Pogo", true, SpecialEnemyType.pogo));
        Sprite("balloon", Special<EnemyHotPepper>("enemies/HotPepper", true, SpecialEnemyType.infiniteStomp));
        Special<EnemyBarrel>("enemies/Barrel", false, SpecialEnemyType.barrel);
        // The wizard's sparkles, switched on a moment after it spawns.
        Build.Obj("sparkleWizardParticler", Special<EnemyFlappy>("enemies/Flappy", false, SpecialEnemyType.flappy));
        Special<EnemyDrill>("enemies/Drill", false, SpecialEnemyType.drill);
        Special<EnemyHoney>("enemies/HoneyPot", false, SpecialEnemyType.honeyPot);
        // The corrupted cops: the leader brings the others along (GummyStats.corruptedCop in all).
        Enemy<EnemyEscalator>("enemies/Escalator", false, SpecialEnemyType.goodPolice);
        Enemy<EnemyEscalatorIndividual>("enemies/EscalatorSingleEnemy", false, SpecialEnemyType.goodPolice);
        // A flyer held up by a balloon: the balloon is the firework (EnemyBalloon follows its wielder, its parent).
        GameObject jetpacker = Enemy<BasicEnemy>("enemies/01_base/jetpacker", false, SpecialEnemyType.none);
        GameObject balloon = Build.Obj("balloon", jetpacker, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(EnemyBalloon));
        balloon.transform.localPosition = new Vector3(0f, 90f, 0f);
        balloon.layer = Hittable;
        Build.Play(balloon);
        balloon.GetComponent<FakeCollider>().radius = 40f;
        Sprite("body", balloon);
        EnemyBalloon b = balloon.GetComponent<EnemyBalloon>();
        b.isGroundEnemy = false;
        b.specialEffect = SpecialEnemyType.balloon;
        b.isSpecial = true;
        b.priority = PowerUp;
        b.splurtColor = Color.white;

        // The pogo's glove, at the character's anchor: the state checks its collider for the character.
        Build.Prefab("enemies/PunchGlove", go => go.GetComponent<FakeCollider>().radius = 45f, typeof(Puppet), typeof(FakeCollider));

        // The barrels the character is shot between (MainCharStateBarrel), touched as "barrel" (MainChar.Attack).
        Build.Prefab("enemies/BarrelForBonus", go =>
        {
            Build.Play(go);
            go.layer = Hittable;
            go.GetComponent<FakeCollider>().radius = 70f;
            go.GetComponent<BarrelBonus>().colIdentity = "barrel";
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(tk2dSprite), typeof(BarrelBonus));

        // The wizard's chest rider (MainCharStateFlappy): the wizard ("visual") and the ride; its third hit wins the chest.
        GameObject chest = Enemy<FlappyChest>("enemies/FlappyChest", false, SpecialEnemyType.flappyGoal);
        Build.Obj("visual", chest, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
        Build.Obj("riding", chest, typeof(MeshRenderer));
        Build.Prefab("MainCharEffects/CashChest", go =>
        {
            Build.Play(go);
            Sprite("chest", go, true);
            Sprite("light", go);
            Build.Obj("sparkleWizardParticler", go, typeof(ParticleSystem));
            go.GetComponent<CashChest>().posToGo = new Vector2(0f, 150f);
        }, typeof(Puppet), typeof(Timeline), typeof(CashChest));
        Build.Prefab("enemies/99_misc/sparkleWizardParticler", Build.Play, typeof(Puppet), typeof(ParticleSystem));

        // The drill: the worm the hidden character rides underground, the moles it eats and the golden one that ends
        // it, and the diamond bag that pays for the moles.
        Build.Prefab("MainCharEffects/worm", go =>
        {
            Build.Play(go);
            Transform[] parts = new Transform[5];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Build.Obj("part" + i, go).transform;
                parts[i].localPosition = new Vector3(-60f * i, 0f, 0f);
            }
            Worm w = go.GetComponent<Worm>();
            Build.Field(w, "allParts", parts);
            Build.Field(w, "allColors", new[] { Color.white, Color.white, Color.white, Color.white, Color.white });
            w.front = parts[1];
            w.back = parts[3];
            w.toMove = Sprite("body", go).transform;
        }, typeof(Puppet), typeof(Worm));
        Mole("enemies/DrillMole", SpecialEnemyType.mole);
        Build.Obj("diamond", Mole("enemies/DrillGoldenMole", SpecialEnemyType.goldenMole).transform.FindChild("inside").gameObject);
        Build.Prefab("MainCharEffects/WormDiamond2", go =>
        {
            Build.Play(go);
            Sprite("bag", go);
            // Only an important bag pays and flies to the character, which is kept alive until it does.
            go.GetComponent<WormDiamond>().isImportant = true;
        }, typeof(Puppet), typeof(Timeline), typeof(WormDiamond));

        // The cactus: the balloon boot it rides, the one that deflates after a win (it hits for the character), the
        // goal gummy that flees the stomps and the cash it drops.
        Build.Prefab("enemies/BalloonFlated", Build.Play, typeof(Puppet), typeof(Pooled), typeof(tk2dSprite));
        Build.Prefab("enemies/BalloonDeflate", go =>
        {
            Build.Play(go);
            go.GetComponent<FakeCollider>().radius = 80f;
        }, typeof(Puppet), typeof(FakeCollider), typeof(tk2dSprite));
        Enemy<EnemyStompGoal>("enemies/StompsGoal", false, SpecialEnemyType.stompGoal);
        Build.Prefab("enemies/PricklyCash", go =>
        {
            Build.Play(go);
            go.layer = Hittable;
            go.GetComponent<FakeCollider>().radius = 50f;
            Sprite("bag", go);
        }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(PricklyCash));

        // The firework's smoke trail and the blast it ends in.
        Build.Prefab("MainCharEffects/BoucaneFirework", Build.Play, typeof(Puppet), typeof(ParticleSystem), typeof(ParticlePuppet));
        Explosion("MainCharEffects/ExplosionFirework", 250f, false);

        // The gummy a power-up gummy leaves (EnemyVictim.Start2), and those the honey pot rolls up; the character
        // smashes them.
        foreach (string victim in new[] { "02_particles/pogoPartGummy", "02_particles/BarrelPartGummy", "02_particles/drillPartGummy",
            "02_particles/honeyPartGummy", "02_particles/pepperPartGummy", "03_victims/VictimGroundEnemy", "03_victims/VictimFlyingEnemy" })
            Build.Prefab("enemies/" + victim, go =>
            {
                Build.Play(go);
                go.layer = Hittable;
                go.GetComponent<FakeCollider>().radius = 40f;
                Sprite("body", go);
            }, typeof(Puppet), typeof(Timeline), typeof(FakeCollider), typeof(EnemyVictim));

        // Their debris (GameHelper.spawnParticles), as the other gummies' (EnemyDebris).
        foreach (string part in new[] { "PogoPartExplode", "PogoPartFail", "BarrelPart", "BarrelSinglePart", "BarrelSingleGoldenPart",
            "FlappyKeyPart", "FlappyWizHatPart", "FlappyWizAllDeadPart", "DrillPart", "DrillWormPart", "DrillGlassesPart",
            "DrillMoleSmallPart", "DrillMoleBigPart", "DiamondPart", "HotPepperBalloonPart", "HoneyPotPart", "FireworkPart",
            "StompRegenPart_00", "StompRegenPart_01", "StompRegenPart_02" })
            Build.Prefab("enemies/02_particles/" + part, Build.Play, typeof(Puppet), typeof(NormalParticleExplosion));
    }

    static GameObject Special<T>(string path, bool ground, SpecialEnemyType effect) where T : BasicEnemy
    {
        return Enemy<T>(path, ground, effect, e => e.priority = PowerUp);
    }

    // A mole of the drill, bobbing inside ("inside"); the golden one shows a diamond there.
    static GameObject Mole(string path, SpecialEnemyType effect)
    {
        GameObject go = Enemy<Mole>(path, false, effect, m => m.isGolden = effect == SpecialEnemyType.goldenMole);
        Build.Obj("inside", go);
        return go;
    }
}
