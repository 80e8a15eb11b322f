/*
 * Spawns the basic enemy stream for a level step, measured in spawn distance. beginSpawn loads a
 * SpawnInfoVO and resets the crowd curve; update, registered on the all-plays puppet, then runs
 * each frame until a nextDoor message clears it. Each update advances the special spawners,
 * recomputes spawn gaps and air chances from progress through the step and handles the ad gummy
 * timer. It then emits clusters of ground, flying or police enemies until nextSpawn catches up
 * with spawnDistance. Spawn positions every enemy, and the special spawners call it and the Retard
 * methods to space their items apart.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class NormalSpawner {
	private float minSpawn = 1000;
	private float maxSpawn = 4000;
	/// <summary>
	/// Spawn distance at which the next cluster is due; advanced by the gaps between cluster
	/// members and between clusters.
	/// </summary>
	private float nextSpawn = 0;
	private Transform spawnContainer;
	private int currentSpawnPack = 0;
	public float spawnRatePercent = 1;
	public float fullSpeedPercent = 0.9f;
	private float lowAirPercent;
	private float midAirPercent;
	private float highAirPercent;
	private float clusterRate = 0.67f;
	private int clusterSizeMin = 1;
	private int clusterSizeMax = 4;
	private float clusterProximityMin = 40;
	private float clusterProximityMax = 300;
    private float basicZ;
	private float thisSpawnDistance;
    private float minSpawnStart;
    private float maxSpawnStart;
    private float minSpawnFinish;
    private float maxSpawnFinish;
	private SpecialSpawner[] specials;
    private float airPercentMax;
	public float policePercent = 0.0250f;
	public float airPercent = 0.10f;
    /// <summary>
    /// Static crowd progress after updateCrowd's remapping, between 0.5 and 1; passed to every
    /// spawned enemy's init2.
    /// </summary>
    public static float percentOne;
    private float policePercentEnd;
	private Progress prog;
	private Times time;
    private Stack<GameObject> myStack;
    private Stack<GameObject> myFlyingStack;
    /// <summary>
    /// Pool stack chosen as a side effect of getEnemyType and read by the instantiate call that
    /// follows it.
    /// </summary>
    private Stack<GameObject> curStack;
    private Stack<GameObject> policeStack;
    private bool na;
    public NormalSpawner () {
		spawnContainer = GameHelper.instance.levelContainer;
		GameMaster.caller.Listen("nextDoor", onNextDoor);
		basicZ = MainChar.instance.transform.position.z;
        // On first launch the constructor does not start per-frame spawning; Begin2 can start it
        // later.
        if (!SaveObject.Get<Progress>().firstLaunch) {
            GameMaster.allPlaysPuppet.SetUpdate(update, "spawnUpdate");
            BeginSpecialSpawns();
        }
		prog = SaveObject.Get<Progress>();
		time = SaveObject.Get<Times>();
        na = SaveObject.Get<KongStats>().na;
    }
	public void Begin2(){
		GameMaster.allPlaysPuppet.SetUpdate(update, "spawnUpdate");
		BeginSpecialSpawns();
	}

	public void BeginSpecialSpawns(){
		specials = GameHelper.instance.currentLevel.specialSpawns;
	}
	
	private void onNextDoor() {
		GameMaster.allPlaysPuppet.SetUpdate(null, "spawnUpdate");
	}
	private void update () {
		updateSpecials();
		updateCrowd();
		updateadGummy();
		while (GameHelper.instance.spawnDistance >= nextSpawn) {
			int clusterSize = 1;
			int alreadyUsed = 0;
			// With the default clusterRate of 0.67 the cluster chance is about 0.84. Random.Range
			// on ints excludes the maximum, so with the defaults 1 and 4 a cluster holds 2 to 4
			// enemies.
			if (UnityEngine.Random.value < clusterRate*1.25f) {
				alreadyUsed = clusterSize = UnityEngine.Random.Range(clusterSizeMin, clusterSizeMax) + 1;
			}
			bool alreadyHadFlying = false;
			while (clusterSize-- > 0) {
				GameObject go = Puppet.instantiate("enemies/01_base/" + getEnemyType(), curStack);
				Spawn(go);
				// The first flying enemy in a cluster does not use up a slot, so a cluster can
				// grow by one.
				if (!alreadyHadFlying && !go.GetComponent<BasicEnemy>().isGroundEnemy) {
					clusterSize++;
					alreadyUsed++;
					alreadyHadFlying = true;
				}
				nextSpawn += UnityEngine.Random.Range(clusterProximityMin, clusterProximityMax);
			}
			// The gap to the next cluster grows with the cluster's size. Above generalSpeed 200,
			// an extra (speed - 200) times 2 to 5 is added: 100 to 250 at speed 250.
			float delta = UnityEngine.Random.Range(minSpawn*1.1f, maxSpawn*1.33f) + alreadyUsed * UnityEngine.Random.Range(clusterProximityMin, clusterProximityMax);
			nextSpawn += delta;
			nextSpawn += Mathf.Max(0, (GameHelper.instance.generalSpeed - 200) * UnityEngine.Random.Range(2f, 5f));
        }
	}

	private void updateadGummy(){
		// Skips while the ad gummy is off in progress, the character is dead, one was already had,
		// or no rewarded video is available outside na mode; it also skips while a pinata exists.
		if(!prog.adGummy || MainChar.instance.isDead || GameMaster.playerStats.hadGummyAd || (!KongregateGameObject.instance.rewardedVideoAvailability&&!na) )
			return;
		if(EnemyPinata.inst)
			return;

        // adTime counts down by frame time on the Times object.
        time.adTime -= Time.deltaTime;
		if(time.adTime <= 0){
			GameObject go = Puppet.instantiate("enemies/AdGummy");
			// Height range runs from character y minus 500, but no lower than -350, to y plus 200
			// clamped to -350..3000; a nextSpawn of 0 keeps startX at 2000.
			Spawn(go, new Vector2(Mathf.Max(MainChar.instance.y - 500, -350), Mathf.Clamp(MainChar.instance.y + 200, -350, 3000)), 0);
			GameHelper.MissedAdGummySpawnTime();
		}
	}
	/// <summary>
	/// Fraction of the way from the last door to the next pending event: distance 15000 between
	/// 10000 and 30000 gives 0.25.
	/// </summary>
	private float percentZone {
		get {
			return (GameHelper.instance.distance - GameHelper.instance.monitor.thisDoorDist) / (GameHelper.instance.monitor.nextDoorDist - GameHelper.instance.monitor.thisDoorDist);
		}
	}

	private void updateSpecials(){
		int i = specials.Length;
		while (i-- > 0) {
			specials[i].updateSpawn();
		}
	}

	public void Spawn(GameObject go){
		// Passing nextSpawn shifts the enemy by how far spawnDistance has run past its due point.
		Spawn(go, Vector2.zero, nextSpawn);
    }

    public void Spawn(GameObject go, Vector2 spawn, float nextSpawn = 0){
        float startX = 2000f;
        if (nextSpawn == 0) {
        } else {
            // For example, spawnDistance 5000 and nextSpawn 4800 give startX 2200.
            startX += GameHelper.instance.spawnDistance - nextSpawn;
        }
        BasicEnemy ba = go.GetComponent<BasicEnemy>();
        float random = UnityEngine.Random.Range(-3f, 3f);
        // Priority enemies take a z offset from -6 to 0 instead of -3 to 3, before the 0.3
        // scaling.
        if (ba && ba.priority > 0) {
            random -= 3;
        }
        go.transform.position = new Vector3(startX, 0, random * 0.3f + basicZ);
        Vector3 loc = go.transform.localPosition;
        if(ba && ba.isGroundEnemy) {
            loc.y = -622 + random * 2;
        } else if(spawn == Vector2.zero){
            // The air band is chosen by r against cumulative weights; airReference is a third of
            // the sky height less 150. With skyPosY 4312 it is about 1373.5, giving bands of 250
            // to 1623.5, 1123.5 to 2997 and 2497 to 4120.5.
            float r = UnityEngine.Random.value * highAirPercent;
            float airReference = (MainChar.instance.skyPosY - 150) * 0.33f;
            if(r < lowAirPercent){
                loc.y = UnityEngine.Random.value * airReference + 250;
            }else if(r < midAirPercent){
                loc.y = airReference - 250 + UnityEngine.Random.value * (airReference + 500);
            } else {
                loc.y = airReference * 2 - 250 + UnityEngine.Random.value * (airReference + 250);
            }
        }
        else{
            // An explicit spawn vector is a y range, from x to y.
            loc.y = UnityEngine.Random.Range(spawn.x, spawn.y);
        }
        go.transform.localPosition = loc;
		if (ba) {
			ba.init2(percentOne);
		} else {
			// Without a BasicEnemy on the root, every child enemy is initialised and given one
			// shared speed near 90% of easedSpeed.
			BasicEnemy[] ba2 = go.GetComponentsInChildren<BasicEnemy>();
			int len = ba2.Length;
			float speed = GameHelper.instance.easedSpeed * 0.9f + UnityEngine.Random.Range(-13f, 3f);
			while (len-- > 0) {
				ba2[len].init2(percentOne);
				ba2[len].resetSpeed(speed);
			}
		}
	}

	private void updateCrowd(){
		// Raw progress is the spawn distance since the step began, over 15000, clamped to 0..1. It
		// is then remapped so that anything up to 0.5 becomes 0.5, 0.6 becomes 0.8 and the end
		// reaches 1.
		percentOne = Mathf.Clamp01((GameHelper.instance.spawnDistance - thisSpawnDistance) / 15000);
		float c = percentOne;
		if(c > 0.5f){
			c = 0.5f + c*0.5f;
		} else {
			c = 0.5f;
		}
		percentOne = c;
		minSpawn = Mathf.Lerp(minSpawnStart, minSpawnFinish, c);
		maxSpawn = Mathf.Lerp(maxSpawnStart, maxSpawnFinish, c);
		airPercent = Mathf.Lerp(0, airPercentMax, percentOne);
		// Runs every frame before the spawn loop, so it replaces the proximity values that
		// beginSpawn sets.
		clusterProximityMin = minSpawn*0.02f ;
		clusterProximityMax = minSpawn*0.2f ;
	}

	private string getEnemyType(){
		// Both chances scale with percentOne squared: airPercent 0.1 at percentOne 0.5 gives
		// 0.025. Police odds move from policePercent to policePercentEnd as percentZone goes from
		// 0 to 1.
		if(UnityEngine.Random.value < airPercent*percentOne*percentOne){
            curStack = myFlyingStack;
			return "flyingBasic1";
		}
        if (UnityEngine.Random.value < Mathf.Lerp(policePercent, policePercentEnd, percentZone) * percentOne * percentOne) {
            curStack = policeStack;
            return "police";
        }
        curStack = myStack;
        return "basic1";
    }

	/// <summary>
	/// Starts a step: gaps begin at 80 to 600 and ease toward the pack's rates through updateCrowd.
	/// On the first pack or a pack change, fullSpeedPercent and spawnRatePercent drop and tween
	/// back over 3 or 4 seconds; a repeated pack continues without a tween.
	/// </summary>
	internal void beginSpawn(SpawnInfoVO infos, float distance) {
		thisSpawnDistance = distance;
        if (!SaveObject.Get<Progress>().firstLaunch) {
            GameMaster.allPlaysPuppet.SetUpdate(update, "spawnUpdate");
        }

		minSpawn = minSpawnStart = 80;
		maxSpawn = maxSpawnStart = 600;
		airPercent = 0;
		minSpawnFinish = infos.minSpawnRate;
		maxSpawnFinish = infos.maxSpawnRate;
		clusterProximityMin = minSpawn*0.04f;
		clusterProximityMax = minSpawn*0.3f;
		if(currentSpawnPack == 0){
			fullSpeedPercent = 0.3f;
			spawnRatePercent = 0.5f;
			GameMaster.allPlaysPuppet.Tween("doSpawn",
			                               DOTween.To(()=>fullSpeedPercent, x=> fullSpeedPercent = x, infos.percentSpeed, 3f),
			                               DOTween.To(()=>spawnRatePercent, x=> spawnRatePercent = x, 1, 3f));
            
		} else if(currentSpawnPack != infos.spawnPackage){
			fullSpeedPercent = 0.5f;
			spawnRatePercent = 0.5f;
			GameMaster.allPlaysPuppet.Tween("doSpawn",
			                               DOTween.To(()=>fullSpeedPercent, x=> fullSpeedPercent = x, infos.percentSpeed, 4f),
			                               DOTween.To(()=>spawnRatePercent, x=> spawnRatePercent = x, 1, 4f));
		}
        airPercentMax = infos.percentAirGummies;
        policePercent = infos.percentCops;
        policePercentEnd = infos.percentCopsEnd;

        nextSpawn = distance;
        currentSpawnPack = infos.spawnPackage;
        myStack = Puppet.GetStack("enemies/01_base/basic1");
        myFlyingStack = Puppet.GetStack("enemies/01_base/flyingBasic1");
        policeStack = Puppet.GetStack("enemies/01_base/police");

		// Heights are stored cumulatively, so weights 0.5, 0.3 and 0.2 become thresholds 0.5, 0.8
		// and 1.0; the array needs at least three entries.
		lowAirPercent = infos.percentAirHeights[0];
		midAirPercent = lowAirPercent + infos.percentAirHeights[1];
		highAirPercent = midAirPercent + infos.percentAirHeights[2];
    }

	/// <summary>
	/// Delays every special spawner by 5000, active or not.
	/// </summary>
	internal void RetardSpecials() {
		int len = specials.Length;
		while(len-- > 0) {
			specials[len].distForNextSpawn += 5000f;
		}
	}

	/// <summary>
	/// After a special spawns, each active spawner is pushed back by a random integer amount. The
	/// casts truncate, so spdBoost uses 1 to 699, bonus 0 to 349 and other types 5 to 3499. The
	/// spawner whose path matches gets a further 80% of maxFactor, 2800 by default.
	/// </summary>
	internal void RetardSpecialsRandom(string type, string path) {
		int len = specials.Length;
		int randFactor = 5;
		int maxFactor = 3500;
		if (type == "spdBoost") {
			randFactor = (int)(randFactor * 0.2f);
			maxFactor = (int)(maxFactor * 0.2f);
		} else if (type == "bonus") {
			randFactor = (int)(randFactor * 0.1f);
			maxFactor = (int)(maxFactor * 0.1f);
		}
		while (len-- > 0) {
			SpecialSpawner ss = specials[len];
			if(ss.currentlyActive){
				ss.distForNextSpawn += UnityEngine.Random.Range(randFactor, maxFactor);
				if (ss.path == path) {
					ss.distForNextSpawn += (int)(maxFactor * 0.8f);
				}
			}
		}
	}
}
