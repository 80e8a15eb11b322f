/*
 * Runs a pooled enemy across the scrolling level. init2 rolls its speed and tint, and update moves
 * it against the world speed and eases it toward a target on-screen speed; all scheduling and
 * pooling go through pup's SetUpdate, WaitToDo and Pool calls. A stomp (getSmashed, getPollod) or
 * a blast (getExploded) stops it, gives boosts or gold to MainChar and schedules die. die,
 * dieForNothing and dieForNothing2 raise mission events and end in explode, which picks a splash
 * and pools the enemy, sending special enemies through dieFinish for their particles. Hooking
 * swaps update for hookedUpdate until StopHooked or HookedFinish.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class BasicEnemy : BasicSimpleEntity
{
    protected bool isMole = false;
    public bool isGroundEnemy = true;
    /// <summary>
    /// When set, die pools the enemy at once instead of calling explode; EnemyEscalator sets it
    /// just before dying.
    /// </summary>
    protected bool caught2;

    public GameObject victimPrefab;
    public Color[] colors;
    public bool isBasicColor; //it determines whether it's a basic color enemy and lets it play with color values

    /// <summary>
    /// Target for speedInScreen (eased world speed minus vX) that update eases toward; init2 and
    /// resetSpeed seed it from the current value.
    /// </summary>
    [NonSerialized]
    public float targetVXInScreen;
    [NonSerialized]
    public bool isDead;
    protected bool doesntGiveMoney;

    /// <summary>
    /// Starts at -1; init2 copies GameHelper's currentStep into it whenever it differs from
    /// LevelEventMonitor.numDoors.
    /// </summary>
    int myStep = -1;
    public bool isPolice;

    public int priority;

    /// <summary>
    /// update raises vX to this value every frame, so repeated slowdowns cannot push the enemy
    /// below it.
    /// </summary>
    float minvX; //not an absolute minimum vX, but a minimum for random movement. 

    public Color splurtColor;

    bool quittedScreen = false;

    public SpecialEnemyType specialEffect;

    /// <summary>
    /// Multiplier applied to vX on slowing frames. It shrinks by 1% per such frame and is floored
    /// at 0.8 on the next frame.
    /// </summary>
    float slowCoefficient; //by default it's 1


    [HideInInspector]
    public bool hooked;

    /// <summary>
    /// Set by getExploded so that explode adds a second, blast-specific splash.
    /// </summary>
    bool exploded;

    float hookedPos;
    public Transform hookMeTransform; //null为不能被钩

    public bool invincible; //when it's being hooked, etc

    public bool isSpecial;

    /// <summary>
    /// Base tint read in Awake. For basic-color enemies init2 replaces it from colors, and the
    /// jittered sprite color is built from it.
    /// </summary>
    Color initialColor;
    [SerializeField]
    FakeCollider otherCol;

    #region same with boss common

    /// <summary>
    /// When true, dieFinish pools with no particles, explode does not defer to dieFinish, and the
    /// advertisement cash bag is not spawned.
    /// </summary>
    public bool caught;


    /// <summary>
    /// Stored by explode. dieFinish then shifts particles 20 units left and passes the flag to each
    /// victim's Start2.
    /// </summary>
    bool onDoor;

    /// <summary>
    /// Set by getExploded. die then pays a quarter of cash and stomp, and explode uses the cotton
    /// splash unless a boulder caused the blast.
    /// </summary>
    bool isDeadByCotton;
    /// <summary>
    /// Spin per frame applied in bounce, rolled between -1 and -0.25.
    /// </summary>
    float vR;
    bool isBoulder;

    public int goodPoliceCostume;

    #endregion

    /// <summary>
    /// Vertical boost a stomp gives MainChar, picked by ground or air type.
    /// </summary>
    public float bounceBoostToGive {
        get {
            if (isGroundEnemy)
            {
                return FieldStats.groundGummyBounce;
            } else
            {
                return FieldStats.airGummyBounce;
            }
        }
    }
    /// <summary>
    /// Absorb factor sent along with the bounce: none for ground enemies, 0.6 for flying ones.
    /// </summary>
    public float bounceAbsorbToGive {
        get {
            if (isGroundEnemy)
            {
                return 0f;
            }
            else
            {
                return 0.6f;
            }
        }
    }
    /// <summary>
    /// Special enemies give 2.5 times the base boost; a special ground enemy gives groundGummyBoost
    /// * 2.5.
    /// </summary>
    public float horizontalBoostToGive {
        get {
            float factor = 1f;
            if (isSpecial)
            {
                factor = 2.5f;
            }
            if (isGroundEnemy)
            {
                return (FieldStats.groundGummyBoost * factor);
            }
            else
            {
                return (FieldStats.airGummyBoost * factor);
            }
        }
    }
    /// <summary>
    /// Special types are checked before the ground/air split, so good police give nothing and moles
    /// use their own multiplier. Normal enemies give base * 1.2, or base * 0.6 when
    /// maybeTooMuchCurrency halves it.
    /// </summary>
    public float stompToGive {
        get
        {
            if (specialEffect == SpecialEnemyType.goodPolice) return 0;
            if (specialEffect == SpecialEnemyType.mole) return FieldStats.groundGummyStomp * 0.75f;
            if (specialEffect == SpecialEnemyType.goldenMole) return FieldStats.groundGummyStomp * 3f;
            if (isGroundEnemy)
            {
                return FieldStats.groundGummyStomp * ((MainChar.instance.maybeTooMuchCurrency) ? .5f : 1f) * 1.2f;
            }
            else
            {
                return FieldStats.airGummyStomp * ((MainChar.instance.maybeTooMuchCurrency) ? .5f : 1f) * 1.2f;
            }
        }
    }
    /// <summary>
    /// Police and enemies flagged doesntGiveMoney pay nothing; all others pay the ground or air
    /// rate.
    /// </summary>
    public float cashToGive {
        get
        {
            if (isPolice || doesntGiveMoney) return 0f;
            if (isGroundEnemy)
            {
                return FieldStats.groundGummyMoney;
            }
            else
            {
                return FieldStats.airGummyMoney;
            }
        }
    }


    Transform shadow;

    /// <summary>
    /// A null myTrans means the base Awake has not run yet, so init2 can call Awake again without
    /// repeating base setup. The shadow child is shown only at quality 3 or higher.
    /// </summary>
    protected override void Awake()
    {
        if (myTrans == null)
        {
            base.Awake();
        }
        shadow = transform.FindChild("Sprite0");
        if (shadow)
        {
            if (GameMaster.settings.quality < 3)
            {
                shadow.gameObject.SetActive(false);
            }
            else
            {
                shadow.gameObject.SetActive(true);
            }
        }
        initialColor = spr.color;
    }

    bool mainDied;

    /// <summary>
    /// Listener for mainDied. It moves the main update slot to updateEscape so the enemy runs off.
    /// </summary>
    void onMainDied()
    {
        mainDied = true;
        pup.SetUpdate(updateEscape,"mainUpdate");
    }

    /// <summary>
    /// Moves by vX and vY scaled by time and adds about 0.033 to vX each frame. It pools below x
    /// -550, or above 4000 when ultimateCheckIfOutInAdvance also holds.
    /// </summary>
    protected virtual void updateEscape()
    {
        myTrans.position += new Vector3(vX * GameHelper.timeTimeScale, vY * GameHelper.timeTimeScale, 0);
        vX += 0.03333f;
        if (myTrans.position.x < -550 || myTrans.position.x > 4000 && ultimateCheckIfOutInAdvance())
        {
            pup.Pool();
        }
    }

    /// <summary>
    /// Pooled instances are reused, so every per-life flag is reset here and both colliders are
    /// re-enabled. It subscribes so that mainDied switches to escape mode and doorCovered or
    /// ClearEverything pool the enemy.
    /// </summary>
    public override void OnInstantiate()
    {
        caught2 = onDoor = false;
        vY = 0f;
        isDeadByCotton = false;
        myTrans.localScale = Vector3.one;
        hookMeTransform = myTrans.FindChild("hookMe");
        invincible = false;
        isDead = false;
        isBoulder = false;
        caught = false;
        calledPolice = false;
        if (otherCol)
        {
            otherCol.enabled = true;
        }
        if (col)
        {
            col.enabled = true;
        }
        pup.Listen("mainDied", onMainDied);
        pup.Listen("doorCovered", pup.Pool);
        pup.Listen("ClearEverything", pup.Pool);
        base.OnInstantiate();
    }



    /// <summary>
    /// Rolls a fresh speed and tint for a spawn, using GameHelper's eased speed,
    /// NormalSpawner.percentOne and either the current step or the rift colors.
    /// </summary>
    public virtual void init2(float percentOne)
    {
        col.enabled = true;
        hooked = quittedScreen = isDead = false;
        if (anim != null && isGroundEnemy)
        {
            anim.Play("run");
        }
        if (myTrans == null)
        {
            Awake();
        }
        myTrans.localScale = Vector3.one;
        // Takes the larger of 90% of eased speed and eased speed minus 11.64, plus a random
        // -13..3. With eased speed 100 this is max(90, 88.36) = 90, so vX lands in 77..93.
        vX = Mathf.Max(GameHelper.instance.easedSpeed * 0.9f, GameHelper.instance.easedSpeed - 11.64f) + UnityEngine.Random.Range(-13f, 3f);
        exploded = false;
        // The floor is the larger of a random 6..13 and half of vX, scaled by percentOne; vX is
        // raised to it when lower.
        minvX = Mathf.Max(UnityEngine.Random.Range(6f, 13f), vX * 0.5f) * NormalSpawner.percentOne;
        if (vX < minvX)
        {
            vX = minvX;
        }
        slowCoefficient = 1;
        // With percentOne at 1 this leaves vX as it is, and at 0 it halves it. It runs after the
        // floor check, so update's clamp can later lift vX back to minvX.
        vX *= 0.5f + NormalSpawner.percentOne * 0.5f;
        // Read after the final vX, so update starts already at its target.
        targetVXInScreen = speedInScreen;
        if (isBasicColor)
        {
            // In a rift the tint is color1 or color2 at even odds. Otherwise the current step
            // indexes colors, capped at the last entry.
            if (GameHelper.instance.riftLevel > 0)
            {
                if (UnityEngine.Random.value > .5f)
                {
                    initialColor = colors[GameHelper.instance.color1];
                } else
                {
                    initialColor = colors[GameHelper.instance.color2];
                }
            } else
            {
                initialColor = colors[Mathf.Min(colors.Length - 1, GameHelper.instance.currentStep)];
            }
            priority = 2;
        }
        looksStraight = true;
        if (LevelEventMonitor.numDoors != myStep)
        {
            myStep = GameHelper.instance.currentStep;
        }
        if (isBasicColor)
        {
            // Each channel shifts by up to ±0.06 so neighbouring enemies differ, and the splash
            // reuses the same color.
            spr.color = new Color(initialColor.r + UnityEngine.Random.Range(-0.06f, 0.06f), initialColor.g + UnityEngine.Random.Range(-0.06f, 0.06f), initialColor.b + UnityEngine.Random.Range(-0.06f, 0.06f), 1);
            splurtColor = spr.color;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        // Runs one update at once, so the enemy moves on its spawn frame.
        update();
    }

    void ontranslateAll(float toTranslate)
    {
        transform.Translate(toTranslate, 0, 0);
    }

    /// <summary>
    /// Sets vX directly and resets the floor to half of it; v = 20 gives minvX 10. The target
    /// on-screen speed follows the new vX.
    /// </summary>
    public void resetSpeed(float v) //could be set at init
    {
        vX = v;
        minvX = vX * 0.5f;
        targetVXInScreen = speedInScreen;
    }

    /// <summary>
    /// Returns at once while hooked, because hookedUpdate drives the enemy then. Otherwise it pools
    /// past the bounds, raises policePassed once per life for police past x -600, holds dead
    /// enemies still, and else moves and eases the speed.
    /// </summary>
    public override void update()
    {
        if (hooked) return;
        float posX = transform.position.x;
        if (posX < -1550 || posX > 4000 && ultimateCheckIfOutInAdvance())
        {
            pup.Pool();
        }
        else
        {
            if (isPolice && !calledPolice && posX < -600)
            {
                MissionMaster2.Call("policePassed");
                calledPolice = true;
            }
            if (isDead)
            {
                vX = 0f; return;
            }
            // Moves by the enemy's own speed minus GameHelper's general speed, so a vX equal to
            // that speed keeps it fixed on screen.
            myTrans.position += new Vector3(vX - GameHelper.instance.generalSpeed, vY, 0) * GameHelper.timeTimeScale;
            // quittedScreen stays set once x drops below 0, and it makes the slowdown below
            // stronger.
            if (posX < 0)
            {
                quittedScreen = true;
            }
            float speedDiff = generalSpeed - vX;
            // With a floor of 0.8, one slowing frame cuts vX by at most 20%.
            if (slowCoefficient <= 0.8f)
            {
                slowCoefficient = 0.8f;
            }
            // When vX is more than 6 above the eased speed, the target rises by 0.1 per frame.
            if (speedDiff < -6) targetVXInScreen += 0.1f; //softer speedup
            // Slowing branch: vX is multiplied by the coefficient, the coefficient decays by 1%,
            // and the target shrinks. After leaving the screen the target drops by a further 0.17
            // per frame.
            if (speedDiff < targetVXInScreen - ((quittedScreen) ? 4 : 6) || speedDiff < targetVXInScreen + ((quittedScreen) ? 6 : 4))
            {
                vX *= slowCoefficient;
                slowCoefficient *= 0.99f;
                targetVXInScreen -= 0.0005f;
                targetVXInScreen *= 0.997f;
                if (quittedScreen) targetVXInScreen -= 0.17f;
            }
            if (vX <= minvX)
                vX = minvX;
            x -= GameHelper.instance.hookSpeed * 0.5f;
        }
    }

    /// <summary>
    /// Extra condition for pooling past the right edge: the enemy counts as gone only if it outruns
    /// the world. Subclasses may override it.
    /// </summary>
    protected virtual bool ultimateCheckIfOutInAdvance()
    {
        return vX > GameHelper.instance.generalSpeed;
    }

    /// <summary>
    /// Reads easedSpeed, not GameHelper's generalSpeed, so update's comparisons use the eased
    /// value.
    /// </summary>
    float generalSpeed {
        get {
            return GameHelper.instance.easedSpeed;
        }
    }

    /// <summary>
    /// Keeps policePassed to one call per life; OnInstantiate resets it.
    /// </summary>
    bool calledPolice;
    
    /// <summary>
    /// Stomp response. It stops and squashes the enemy and disables both colliders so it cannot be
    /// hit again. It dies at once while sliding, or else after 1 or 2, since the integer
    /// Random.Range excludes 3.
    /// </summary>
    public virtual void getSmashed()
    {
        vX = 0;
        isDead = true;
        pup.Tween("ecrase", myTrans.DOScale(new Vector3(1.5f, 0.5f, 1), 0.15f).SetEase(Ease.OutQuart));
        col.enabled = false;
        if (otherCol != null)
            otherCol.enabled = false;

        pup.WaitToDo(PlaceAtGoodPlace, 0, "place", UpdatePhase.late, -10000000); //because enemies might have the same parent and same position, just getting a clean
        //Cleaning thing will help it not mess the layers.
        if (GameHelper.instance.sliding)
        {
            die();
        }
        else
        {
            pup.WaitToDo(die, UnityEngine.Random.Range(1, 3), null, UpdatePhase.late, -10000001);
        }
        // Only non-special enemies give the bounce and horizontal boosts. The bounce needs the
        // normal state, the horizontal boost skips the enemy MainChar is hooked to, and flying
        // enemies add 4 to vY.
        if (bounceBoostToGive != 0f && specialEffect == SpecialEnemyType.none && MainChar.instance.currentState is MainCharStateNormal)
        {
            MainChar.instance.receiveVerticalBoost(bounceBoostToGive, 18, false, false, bounceAbsorbToGive);
            if (!isGroundEnemy) MainChar.instance.vY += 4f;
        }
        if (horizontalBoostToGive != 0f && specialEffect == SpecialEnemyType.none && MainChar.instance.hookEnem != this)
            MainChar.instance.receiveHorizontalBoost(horizontalBoostToGive, 0.5f);
        if (stompToGive != 0f)
            MainChar.instance.receiveStompBoost(stompToGive);
        if (specialEffect == SpecialEnemyType.barrel) MissionMaster2.Call("jelEBoomSmash");
    }

    /// <summary>
    /// Same stop, squash and delayed death as getSmashed, but with no bounce or horizontal boost;
    /// it pays cashToGive at once.
    /// </summary>
    public virtual void getPollod()
    {
        vX = 0;
        isDead = true;
        pup.Tween("ecrase", myTrans.DOScale(new Vector3(1.5f, 0.5f, 1), 0.15f).SetEase(Ease.OutQuart));
        col.enabled = false;
        if (otherCol != null)
            otherCol.enabled = false;

        pup.WaitToDo(PlaceAtGoodPlace, 0, "place", UpdatePhase.late, -10000000); //because enemies might have the same parent and same position, just getting a clean
                                                                                 //Cleaning thing will help it not mess the layers.
        if (GameHelper.instance.sliding)
        {
            die();
        }
        else
        {
            pup.WaitToDo(die, UnityEngine.Random.Range(1, 3), null, UpdatePhase.late, -10000001);
        }
        if (stompToGive != 0f)
            MainChar.instance.receiveStompBoost(stompToGive);
        MainChar.instance.receiveGolds(cashToGive);
    }

    /// <summary>
    /// Clears the main update slot so the dead enemy stops moving, then unparents it.
    /// </summary>
    void PlaceAtGoodPlace()
    {
        pup.SetUpdate(null, "mainUpdate");
        transform.parent = null;
    }

    /// <summary>
    /// Runs once per life, because the enabled collider acts as the guard, and it skips hooked
    /// enemies. A cotton blast without sustain launches the enemy with vY 15..49 and spins it;
    /// other blasts stop it and die after 0 or 1.
    /// </summary>
    public void getExploded(bool byCotton = false, bool sustain = false, bool isBoulder = false)
    {
        if (col.enabled && !hooked)
        {
            col.enabled = false;
            exploded = true;
            isDead = true;

            isDeadByCotton = byCotton;
            this.isBoulder = isBoulder;

            if (isBoulder || isDeadByCotton) MissionMaster2.Call("gummyKilledBySweetImpact");

            if (byCotton)
            {
                if (sustain) die();
                else
                {
                    vX -= GameHelper.instance.generalSpeed;
                    // The delay grows by one unit per 100 world units of distance to the main
                    // character; 750 away gives 7.
                    int deadTime = (int)((transform.position - MainChar.instance.transform.position).magnitude * 0.01f);
                    vY = UnityEngine.Random.Range(15, 50);
                    pup.WaitToDo(die, deadTime);
                    // The normal update is replaced, so only bounce moves the launched enemy.
                    pup.CancelUpdate();
                    vR = UnityEngine.Random.Range(-0.25f, -1f);
                    pup.SetUpdate(bounce);
                    transform.parent = null;
                }
            }
            else
            {
                vX = 0;
                pup.WaitToDo(die, UnityEngine.Random.Range(0, 2));
            }
        }
    }

    /// <summary>
    /// Translate uses the rotated local axis, so the rising path curves as vR spins the enemy. vY
    /// stays fixed until die.
    /// </summary>
    void bounce()
    {
        myTrans.Translate(0f, vY * tm.timeScale, 0f);
        myTrans.Rotate(0, 0, vR);
    }

    /// <summary>
    /// Pays a quarter of cash and stomp on cotton deaths and raises the police and kill mission
    /// events. Moles and flappy chests count as ground kills. Then it splashes through explode,
    /// unless caught2 pools it at once.
    /// </summary>
    public virtual void die()
    {
        if (isDeadByCotton)
        {
            MainChar.instance.receiveGolds(cashToGive * 0.25f,transform);
            MainChar.instance.receiveStompBoost(stompToGive * 0.25f);
        }
        if (isPolice) MissionMaster2.Call("policeKilled");
        if (!isGroundEnemy && !(this is Mole) && !(this is FlappyChest)) MissionMaster2.Call("flyingGummyKilled"); else MissionMaster2.Call("groundGummyKilled");
        isDead = true;
        if (!caught2)
        {

            explode();
        }
        else
        {
            pup.Pool();
        }
    }

    /// <summary>
    /// Deferred from explode for special enemies. It counts specialKill for six types, pools caught
    /// ones with no effects, and otherwise spawns the particles and victim gummies for the type, 20
    /// units left when dying on a door.
    /// </summary>
    void dieFinish()
    {
        if (specialEffect == SpecialEnemyType.flappy || specialEffect == SpecialEnemyType.drill || specialEffect == SpecialEnemyType.barrel ||
           specialEffect == SpecialEnemyType.honeyPot || specialEffect == SpecialEnemyType.infiniteStomp || specialEffect == SpecialEnemyType.pogo)
            MissionMaster2.Call("specialKill");
        if (caught)
        {
            pup.Pool();
            return;
        }
        float moveX = (onDoor) ? -20 : 0;
        switch (specialEffect)
        {
            case SpecialEnemyType.flappy:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/FlappyWizHatPart", moveX, 0, moveX, 15, false);
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/FlappyKeyPart", moveX, 0, moveX, 15, false);
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/FlappyWizHatPart", moveX, 60, moveX, 15, false);
                break;
            case SpecialEnemyType.drill:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/DrillPart", moveX, 0, moveX, 15, false);
                Puppet.instantiate("enemies/02_particles/drillPartGummy", transform.position).GetComponent<EnemyVictim>().Start2(onDoor);
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/DrillWormPart", moveX, 0, moveX, 15, false);
                break;
            case SpecialEnemyType.barrel:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/BarrelPart", moveX, 0, moveX, 15, false);
                Puppet.instantiate("enemies/02_particles/BarrelPartGummy", transform.position).GetComponent<EnemyVictim>().Start2(onDoor);
                break;
            case SpecialEnemyType.honeyPot:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/HoneyPotPart", moveX, 0, moveX, 15, false);
                Puppet.instantiate("enemies/02_particles/honeyPartGummy", transform.position).GetComponent<EnemyVictim>().Start2(onDoor);
                break;
            case SpecialEnemyType.infiniteStomp:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/HotPepperBalloonPart", moveX, 0, moveX, 15, false);
                Puppet.instantiate("enemies/02_particles/pepperPartGummy", transform.position).GetComponent<EnemyVictim>().Start2(onDoor);
                break;
            case SpecialEnemyType.pogo:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/PogoPartExplode", moveX, 0, moveX, 15, false);
                Puppet.instantiate("enemies/02_particles/pogoPartGummy", transform.position).GetComponent<EnemyVictim>().Start2(onDoor);
                break;
            case SpecialEnemyType.balloon:
                MissionMaster2.Call("teddyFlareKilled");
                // Scheduled on GameMaster.allPlaysPuppet instead of pup, which this method pools
                // right after.
                GameMaster.allPlaysPuppet.WaitToDo(() => MissionMaster2.Call("teddyFlareKillEnd"),5);
                Puppet.instantiate("enemies/02_particles/fireworkAlone", transform.position + new Vector3(0, 0, -20));
                break;
            case SpecialEnemyType.police:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/PolicePartDead", moveX, 0, moveX, 15, false);
                break;
            case SpecialEnemyType.goodPolice:
                // The costume number picks one of the numbered particle prefabs.
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/StompRegenPart_0" + goodPoliceCostume, moveX, 0, moveX, 15, false);
                break;
            case SpecialEnemyType.explosive:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/explosiveWalkerPart", moveX, 0, moveX, 15, false);
                break;
            case SpecialEnemyType.airExplosive:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/explosiveFlyingPart", moveX, 0, moveX, 15, false);
                break;
            case SpecialEnemyType.cash:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashWalkerPart", moveX, 0, moveX, 4, false);
                break;
            case SpecialEnemyType.airCash:
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashFlyingPart", moveX, 0, moveX, 4, false);
                break;
        }
        pup.Pool();
    }

    void checkIfOut()
    {
        if (transform.position.x < -200)
        {
            pup.Pool();
        }
    }

    public void disappear()
    {
        pup.Pool();
    }

    /// <summary>
    /// Animation-completed handler. It makes the sprite fully transparent and unhooks itself so it
    /// runs only once.
    /// </summary>
    void removeAirSplash(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
        if (anim != null)
        {
            Color myAlpha = anim.Sprite.color;
            myAlpha.a = 0;
            anim.Sprite.color = myAlpha;
            anim.AnimationCompleted = null;
        }

    }

    public void GiveSpecialEffect()
    {

    }

    /// <summary>
    /// Ignored once dead. It pays cash only if the main character is dead and takes the door splash
    /// path.
    /// </summary>
    public virtual void dieForNothing() //this is a method for when the main char dies instead of people getting touched or eaten
    {
        if (isDead)
        {
            return;
        }
        if (MainChar.instance.isDead) MainChar.instance.receiveGolds(cashToGive,transform);
        explode(true);
        isDead = true;
    }

    /// <summary>
    /// Like dieForNothing, but it pays nothing and takes the normal splash path.
    /// </summary>
    public virtual void dieForNothing2()
    {
        if (isDead)
        {
            return;
        }
        explode(false);
        isDead = true;
    }

    /// <summary>
    /// Special enemies that are not caught hand cleanup to dieFinish in the late phase, and
    /// exception then keeps explode from pooling them. Early exits pool with no splash: police when
    /// the main character is dead, a fully transparent splurtColor, or quality below 4.
    /// </summary>
    protected virtual void explode(bool OnDoor = false)
    {
        onDoor = OnDoor;
        bool exception = false;
        if (isSpecial && !caught)
        {
            exception = true;
            pup.WaitToDo(dieFinish, 0, "dieFinish", UpdatePhase.late, -100000);
        }
        if (!OnDoor && specialEffect == SpecialEnemyType.advertisement)
        {
            MainChar.instance.ReceiveAd();
            if (!caught) MainChar.instance.SpawnPinataLikeCashbag(transform.position);
        }
        if (specialEffect == SpecialEnemyType.police && MainChar.instance.isDead) { if (!exception) pup.Pool(); return; }

        if (splurtColor.a == 0f) { if (!exception) pup.Pool(); return; }
        if (GameMaster.settings.quality < 4) { pup.Pool(); return; }
        ParticleSystem splosh;

        if (OnDoor)
        {
            // The door splash is skipped when the character is more than 800 away vertically or
            // more than 200 past the enemy.
            if (Mathf.Abs(y - MainChar.instance.y) > 800 || MainChar.instance.x > x + 200) { if (!exception) pup.Pool(); return; }
            splosh = Puppet.instantiate("MainCharEffects/EnemySplurtDoor", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
            var colllll = splosh.collision;
            // Drops start bouncy with little damping; 20 later they switch to low bounce and high
            // damping and settle.
            colllll.bounce = new ParticleSystem.MinMaxCurve(0.8f);
            colllll.dampen = new ParticleSystem.MinMaxCurve(0.01f);
            splosh.GetComponent<Puppet>().WaitToDo(() => {
                colllll.bounce = new ParticleSystem.MinMaxCurve(0.1f);
                colllll.dampen = new ParticleSystem.MinMaxCurve(0.8f);
            },20);
        }
        else if (!isGroundEnemy)
        {
            splosh = Puppet.instantiate("MainCharEffects/EnemyExplosionSplurt", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
        }
        else if (GameHelper.instance.sliding)
        {
            splosh = Puppet.instantiate("MainCharEffects/EnemySplurtStompSlide", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
        }
        else
        {
            splosh = Puppet.instantiate("MainCharEffects/EnemySplurt", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
        }
        // The splash takes the enemy tint at 80% of its alpha.
        splosh.startColor = splurtColor * new Color(1f, 1f, 1f, 0.8f);
        AudioController.Play("gummy_squash");
        if (OnDoor)
        {
            splosh.GetComponent<EnemySplurt>().vX = 0;
        }
        else
        {
            // Within 200 units (squared distance 40000), the main character is splattered in the
            // splash color.
            if ((MainChar.instance.transform.position - myTrans.position).sqrMagnitude < 40000) MainChar.instance.SplurtMe(splosh.startColor, splosh.transform.position);
        }

        // A blast death adds a second splash, and it uses the cotton one only when no boulder
        // caused the blast.
        if (exploded)
        {
            if (isDeadByCotton && !isBoulder)
            {
                splosh = Puppet.instantiate("MainCharEffects/EnemyExplosionByCottonSplurt", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
            } else
            {
                splosh = Puppet.instantiate("MainCharEffects/EnemyExplosionSplurt", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
            }
            splosh.startColor = splurtColor * new Color(1f, 1f, 1f, 0.8f);
        }
        // Ordinary deaths pool in the late phase; specials wait for dieFinish instead.
        if (!exception)
        {
            pup.WaitToDo(()=> { pup.Pool(); }, 0, null, UpdatePhase.late, -100000);
        }
    }

    //hooking mechanism
    internal void getHooked()
    {
        // Gives control to hookedUpdate and clears the main update. It also schedules StopHooked
        // after 60 as a fallback release.
        pup.SetUpdate(hookedUpdate, "hookUpdate");
        pup.SetUpdate(null);
        transform.parent = null;
        hookedPos = x - MainChar.instance.x;
        hooked = true;
        pup.WaitToDo(StopHooked, 60, "stopHookedSafe");

    }

    internal void getHooked2() {
        

    }

    /// <summary>
    /// Cancels the fallback timer and returns control to update.
    /// </summary>
    public void StopHooked()
    {
        pup.CancelWaitToDo("stopHookedSafe");
        pup.SetUpdate(null, "hookUpdate");
        pup.SetUpdate(update);
        hooked = false;
    }

    /// <summary>
    /// Closes 12% of the remaining gap to the main character each frame; a gap of 100 becomes 88.
    /// </summary>
    void hookedUpdate()
    {
        x = Mathf.Lerp(x, MainChar.instance.x, 0.12f);
    }

    /// <summary>
    /// Clears both update slots and lets the main character land on this enemy. Unlike StopHooked,
    /// it does not restore update.
    /// </summary>
    public void HookedFinish()
    {
        pup.SetUpdate(null);
        pup.SetUpdate(null, "hookUpdate");
        MainChar.instance.landOnGummy(this);
        hooked = false;
    }

    /// <summary>
    /// How fast the enemy scrolls left on screen: eased world speed minus vX, so 100 - 90 = 10.
    /// </summary>
    public float speedInScreen {
        get {
            return generalSpeed - vX;
        }
    }

    /// <summary>
    /// Cancels all pending pup work and parks the enemy far outside the play area; VictimFinished
    /// pools it.
    /// </summary>
    internal void GetVictimized()
    {
        pup.CancelEverything();
        transform.position = new Vector3(-1000, -1000, -1000);
    }

    public void VictimFinished()
    {

        pup.Pool();
    }
}
