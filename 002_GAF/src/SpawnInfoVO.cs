/*
 * Holds one step's spawn settings, which NormalSpawner.beginSpawn reads to set spawn gaps, air and
 * police chances and pack changes.
 */
using UnityEngine;

public class SpawnInfoVO {
	public int spawnPackage;
	public float speedInScreen;
	public float percentAirGummies;
    public float percentCops;
	public float minSpawnRate;
	public float maxSpawnRate;
	public float percentSpeed;
	/// <summary>
	/// Three weights for the low, mid and high air bands, summed cumulatively by beginSpawn.
	/// </summary>
	public float[] percentAirHeights;
    public float percentCopsEnd;
    public SpawnInfoVO(int spawnPackage, float minSpawnRate, float maxSpawnRate, float percentAirGummies, float percentCops, float percentCopsEnd, float[] percentAirHeights){
        this.percentCopsEnd = percentCopsEnd;
		this.spawnPackage = spawnPackage;
		this.minSpawnRate = minSpawnRate;
		this.maxSpawnRate = maxSpawnRate;
		this.percentAirGummies = percentAirGummies;
		this.percentCops = percentCops;
		this.percentAirHeights = percentAirHeights;
	}
}
