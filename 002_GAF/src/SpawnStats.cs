/*
 * Maps each gummy type's upgrade level to an SO that holds a minimum spawn distance, a maximum
 * spawn distance and a percentSpawn fraction. Each of the four tables uses one fixed distance
 * range and differs by level only in percentSpawn. Each property reads the matching Progress level
 * on every access and indexes a table with it, and gummy types that share a table and level get
 * the same SO.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// This class contains a map between every minigame (to be spawned)
/// and the properties that should be used to spawn them (i.e. level X 
/// of gummy pogo should spawn between minspawn and maxspawn)
/// </summary>
public class SpawnStats:MonoBehaviour{

	/// <summary>
	/// Only percentSpawn grows with the level. For example, mini games go from 0.60 at level 1 to
	/// 0.66 at level 7.
	/// </summary>
	static int miniGameMin = 8000;
    static int miniGameMax = 47000;

    static int soRareMin = 40000;
    static int soRareMax = 135000;

    static int spdBoostMin = 6000;
    static int spdBoostMax = 31000;

    static int bonusMin = 4500;
    static int bonusMax = 26000;

    
    //these are the default values. distance to spawn
    //remind to put this same logic on optimized
    private static SO[] _gummyMiniGameSpawns = new SO[]{
        new SO (miniGameMin, miniGameMax, 0),
        new SO (miniGameMin, miniGameMax, 0.60f),
        new SO (miniGameMin, miniGameMax, 0.61f),
        new SO (miniGameMin, miniGameMax, 0.62f),
        new SO (miniGameMin, miniGameMax, 0.63f),
        new SO (miniGameMin, miniGameMax, 0.64f),
        new SO (miniGameMin, miniGameMax, 0.65f),
        new SO (miniGameMin, miniGameMax, 0.66f)
    };

    /// <summary>
    /// Level 0 has percentSpawn 0 here and in the mini game table, while the speed boost and bonus
    /// tables start at 0.45 and 0.33.
    /// </summary>
    private static SO[] _gummySoRareSpawns = new SO[]{
        new SO (soRareMin, soRareMax, 0),
        new SO (soRareMin, soRareMax, 0.60f),
        new SO (soRareMin, soRareMax, 0.6125f),
        new SO (soRareMin, soRareMax, 0.625f),
        new SO (soRareMin, soRareMax, 0.6375f),
        new SO (soRareMin, soRareMax, 0.65f),
        new SO (soRareMin, soRareMax, 0.6625f),
        new SO (soRareMin, soRareMax, 0.675f)
    };

    private static SO[] _gummySpdBoostSpawn = new SO[]{
        new SO (spdBoostMin, spdBoostMax, 0.45f),
        new SO (spdBoostMin, spdBoostMax, 0.46f),
        new SO (spdBoostMin, spdBoostMax, 0.47f),
        new SO (spdBoostMin, spdBoostMax, 0.48f),
        new SO (spdBoostMin, spdBoostMax, 0.49f),
        new SO (spdBoostMin, spdBoostMax, 0.5f),
        new SO (spdBoostMin, spdBoostMax, 0.51f),
        new SO (spdBoostMin, spdBoostMax, 0.52f)
    };
    
    private static SO[] _gummyBonusSpawns = new SO[]{
        new SO (bonusMin, bonusMax, 0.33f),
        new SO (bonusMin, bonusMax, 0.34f),
        new SO (bonusMin, bonusMax, 0.35f),
        new SO (bonusMin, bonusMax, 0.36f),
        new SO (bonusMin, bonusMax, 0.37f),
        new SO (bonusMin, bonusMax, 0.38f),
        new SO (bonusMin, bonusMax, 0.39f),
        new SO (bonusMin, bonusMax, 0.4f)
    };

    
    /// <summary>
    /// Equal levels return the same SO instance, so writing to a returned SO's fields changes it
    /// for every gummy type and level that shares it.
    /// </summary>
    public static SO pogoSpawn { get { return _gummyMiniGameSpawns[(int)SaveObject.Get<Progress>().pogo]; } }
    public static SO barrelSpawn { get { return _gummyMiniGameSpawns[(int)SaveObject.Get<Progress>().barrel]; } }
    public static SO flappySpawn { get { return _gummyMiniGameSpawns[(int)SaveObject.Get<Progress>().flappy]; } }
    public static SO drillSpawn { get { return _gummyMiniGameSpawns[(int)SaveObject.Get<Progress>().drill]; } }
    public static SO hotPepperSpawn { get { return _gummyMiniGameSpawns[(int)SaveObject.Get<Progress>().hotPepper]; } }
    public static SO policeGoodSpawn { get { return _gummyMiniGameSpawns[(int)SaveObject.Get<Progress>().corruptedCop]; } }
    
    public static SO honeyPotSpawn { get { return _gummySoRareSpawns[(int)SaveObject.Get<Progress>().stickyBall]; } }

    /// <summary>
    /// Walker and flyer read the same table at the same level, so they return one shared SO;
    /// cashWalker and cashFlyer do the same.
    /// </summary>
    public static SO explosiveWalker { get { return _gummySpdBoostSpawn[(int)SaveObject.Get<Progress>().explosives]; } }
    public static SO explosiveFlyer { get { return _gummySpdBoostSpawn[(int)SaveObject.Get<Progress>().explosives]; } }

    public static SO cashWalker { get { return _gummyBonusSpawns[(int)SaveObject.Get<Progress>().cashFilled]; } }
    public static SO cashFlyer { get { return _gummyBonusSpawns[(int)SaveObject.Get<Progress>().cashFilled]; } }

    public static SO balloonSpawn { get { return _gummyBonusSpawns[(int)SaveObject.Get<Progress>().balloon]; } }
    
}

 
/// <summary>
/// Holds one spawn setting. The constructor stores its three arguments, and the int limits from
/// SpawnStats widen to float.
/// </summary>
public class SO {
    public float minSpawn;
    public float maxSpawn;
    public float percentSpawn;

    public SO(float minSpawn, float maxSpawn, float percentSpawn) {
        this.minSpawn = minSpawn;
        this.maxSpawn = maxSpawn;
        this.percentSpawn = percentSpawn;
    }
}
