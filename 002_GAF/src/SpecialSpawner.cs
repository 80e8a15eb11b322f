/*
 * Schedules one kind of special item along the spawn distance. The owning NormalSpawner calls
 * updateSpawn every frame, and once specialSpawnDistance passes lastSpawn plus distForNextSpawn, a
 * chance roll decides whether to spawn. Typed spawners use per-type static multipliers that grow
 * after each miss and reset on a hit, shared by every spawner of that type. Successful spawns go
 * through NormalSpawner.Spawn and then delay the other active spawners.
 */
using System;
using UnityEngine;

public class SpecialSpawner {
    public float distForNextSpawn;
    public float lastSpawn;
    public Vector2 spawnFrequency;
    public string path;
    public Vector2 spawnHeight;
    private float percentAppear;
    public float beginning = 0;
    public float ending = -1;
	public string type;
	public bool isSpeedBoost = false;
	public bool isMiniGame = false;
	/// <summary>
	/// Miss multipliers, static and therefore shared across all instances.
	/// </summary>
	static float increaseSpawnChanceBonus = 1;
	static float increaseSpawnChanceSpdBoost = 1;
    static float increaseSpawnChanceMiniGame1 = 1;
    static float increaseSpawnChanceMiniGame2 = 1;
    static float increaseSpawnChanceSoRare = 1;
	public SpecialSpawner(string toSpawn, Vector2 spawnFrequency, Vector2 spawnHeight, float percentAppear, float beginning = 0, float ending = -1, string whatType = ""){
		path = toSpawn;
		this.spawnFrequency = spawnFrequency;
		this.beginning = beginning;
		this.ending = ending;
		this.spawnHeight = spawnHeight;
		this.percentAppear = percentAppear;
        type = whatType;
		lastSpawn = 0;
		// The first gap is random below the maximum frequency, so spawners start staggered.
		distForNextSpawn = UnityEngine.Random.Range(0, spawnFrequency.y);
		GameMaster.caller.Listen<float>("continueSpawn", onContinueSpawn);
	}
	
	public bool updateSpawn(){
		// An inactive or zero-chance spawner still reschedules, so its timeline keeps moving.
		if(GameHelper.instance.specialSpawnDistance >= lastSpawn + distForNextSpawn){
			bool temp = false;
			if(this.currentlyActive && percentAppear != 0){
				if(type == "spdBoost"){
					if(UnityEngine.Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceSpdBoost)){
						increaseSpawnChanceSpdBoost = 1;
						temp = spawnTheSpecialGummy();
					} else {
						// With avgUpgLvlsForSpecialSpawn at 1, each miss adds 0.03, so ten misses
						// raise the multiplier to 1.3.
						increaseSpawnChanceSpdBoost += 0.01f + 0.02f * GameHelper.avgUpgLvlsForSpecialSpawn;
					}
                } else if (type == "miniGame1") {
                    if (UnityEngine.Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceMiniGame1)) {
                        increaseSpawnChanceMiniGame1 = 1;
                        temp = spawnTheSpecialGummy();
                    } else {
                        increaseSpawnChanceMiniGame1 += 0.01f + 0.02f * GameHelper.avgUpgLvlsForSpecialSpawn;
                    }
                } else if (type == "miniGame2") {
                    if (UnityEngine.Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceMiniGame2)) {
                        increaseSpawnChanceMiniGame2 = 1;
                        temp = spawnTheSpecialGummy();
                    } else {
                        increaseSpawnChanceMiniGame2 += 0.01f + 0.02f * GameHelper.avgUpgLvlsForSpecialSpawn;
                    }
                } else if (type == "bonus") {
					if(UnityEngine.Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceBonus)){
						increaseSpawnChanceBonus = 1;
						temp = spawnTheSpecialGummy();
					} else {
						increaseSpawnChanceBonus += 0.015f + 0.015f * GameHelper.avgUpgLvlsForSpecialSpawn;
					}
				} else if (type == "soRare") {
					if(UnityEngine.Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceSoRare)){
						increaseSpawnChanceSoRare = 1;
						temp = spawnTheSpecialGummy();
					} else {
						increaseSpawnChanceSoRare += 0.03f;
					}
				} else if(UnityEngine.Random.value < percentAppear && percentAppear != 0) {
					temp = spawnTheSpecialGummy();
				}
			}
			DetermineNewSpawn(temp);
			return temp;
		}
		return false;
	}

	/// <summary>
	/// In normal play the modifier starts at 1 minus 0.2 per step, floored at 0.4. Each luck point
	/// adds 0.2 while it is below 1 and 0.35 after that, capped at 5: step 3 with luck 3 goes 0.4,
	/// 0.6, 0.8, 1.0, and step 0 with luck 2 gives 1.7. In rifts it is 0.8 plus 0.075 per luck
	/// point.
	/// </summary>
	private float evaluateChanceToSpawn(float baseValue, float boostSpawnOverFailure){
		float chanceMod;
		if(GameHelper.instance.riftLevel == 0){
			chanceMod = Mathf.Max(1 - GameHelper.instance.currentStep * 0.2f, 0.4f);
			for(int k = CharacterStats.luck; k > 0; k--){
				if(chanceMod < 1){
					chanceMod += 0.2f;
				}else {
					chanceMod += 0.35f;
				}
			}
			chanceMod = Mathf.Min(chanceMod, 5f);
		} else {
			chanceMod = 0.8f + CharacterStats.luck * 0.075f;
		}
		return baseValue * boostSpawnOverFailure * chanceMod;
	}

	private bool spawnTheSpecialGummy(){
		GameObject go = Puppet.instantiate(path);
		GameHelper.instance.spawnerBasic.Spawn(go, spawnHeight);
		GameHelper.instance.spawnerBasic.RetardSpecialsRandom(type, path);
		return true;
	}

	private void onContinueSpawn(float amount){
	}

	private void DetermineNewSpawn(bool hasSpawned){
		// lastSpawn moves by the scheduled gap rather than to the current distance, so late checks
		// do not shift later spawns.
		lastSpawn += distForNextSpawn;
		distForNextSpawn = UnityEngine.Random.Range(spawnFrequency.x, spawnFrequency.y);
		// A miss shortens the next gap, to half for spdBoost and to three quarters otherwise.
		if(!hasSpawned){
			if(type == "spdBoost"){
				distForNextSpawn *= 0.5f;
			} else {
				distForNextSpawn *= 0.75f;
			}
		} else if (type == "miniGame") {
			distForNextSpawn *= 1.3f;
		}
		// At speed 250 and above the gap shrinks linearly: 340 gives 0.75, 430 gives 0.5, and from
		// 520 the 0.25 floor applies.
		if(MainChar.instance.generalSpeed >= 250){
			float ppf = MainChar.instance.generalSpeed - 250;
			float percentFactor = Mathf.Max(1 - 0.5f * (ppf / 180), 0.25f);
			distForNextSpawn *= percentFactor;
		}
	}

	public bool currentlyActive{
		get{
			// Active strictly between beginning and ending; an ending of -1 means no upper limit.
			return (GameHelper.instance.distance < ending || ending == -1) && GameHelper.instance.distance > beginning;
		}
	}
}
