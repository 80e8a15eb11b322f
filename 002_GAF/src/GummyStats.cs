/*
 * Gives per-level launch strengths and cash payouts for each gummy type as static read-only
 * properties. Each property fetches the Progress object through SaveObject.Get on every read,
 * casts the matching upgrade level to int and uses it as an array index, so the results follow the
 * current level and nothing is cached. Some properties share a table or a level: both explosive
 * variants read one horizontal table, fireworks follow the balloon level, and mole payouts follow
 * the drill level.
 */
using UnityEngine;

public class GummyStats {
    /// <summary>
    /// Indexed by pogo level 0 to 7. Entries 0 and 1 are equal, so level 0 and level 1 both give 16
    /// up and 12 across. Any level outside 0 to 7 throws IndexOutOfRangeException.
    /// </summary>
    private static float[] _pogoVertical = new float[] { 16, 16, 17.49f, 18.99f, 20.48f, 21.97f, 23.47f, 24.96f };
    private static float[] _pogoHorizontal = new float[] { 12, 12, 15.167f, 18.33f, 21.50f, 24.667f, 27.83f, 30f };
    
    public static float pogoVertical { get { return _pogoVertical[(int)SaveObject.Get<Progress>().pogo]; } }
    public static float pogoHorizontal { get { return _pogoHorizontal[(int)SaveObject.Get<Progress>().pogo]; } }

    private static float[] _barrelVertical = new float[] { 20, 20, 21.87f, 23.73f, 25.6f, 27.47f, 29.33f, 31.2f };
    private static float[] _barrelHorizontal = new float[] { 14, 14, 17, 20, 23, 26, 29, 32 };
    
    public static float barrelVertical { get { return _barrelVertical[(int)SaveObject.Get<Progress>().barrel]; } }
    public static float barrelHorizontal { get { return _barrelHorizontal[(int)SaveObject.Get<Progress>().barrel]; } }
    
    /// <summary>
    /// Both flappy tables and _flappyChestCash have seven entries, so the flappy level must stay
    /// within 0 to 6.
    /// </summary>
    private static float[] _flappyVertical = new float[] { 7.5f, 7.5f, 8.34f, 9.18f, 10.02f, 10.86f, 11.7f };
    private static float[] _flappyHorizontal = new float[] { 16, 16, 19.4f, 22.8f, 26.2f, 30.6f, 33f };
    
    public static float flappyVertical { get { return _flappyVertical[(int)SaveObject.Get<Progress>().flappy]; } }
    public static float flappyHorizontal { get { return _flappyHorizontal[(int)SaveObject.Get<Progress>().flappy]; } }

    private static float[] _flappyChestCash = new float[] { 1, 1500, 10000, 60000, 270000, 1000000, 3150000 };
    
    public static float flappyChestCash { get { return _flappyChestCash[(int)SaveObject.Get<Progress>().flappy]; } }

    /// <summary>
    /// The drill level indexes these two tables and _moleCash, and each has six entries, so valid
    /// levels are 0 to 5.
    /// </summary>
    private static float[] _drillVertical = new float[] { 18.5f, 18.5f, 21.09f, 23.68f, 26.27f, 28.86f };
    private static float[] _drillHorizontal = new float[] { 20, 20, 23.75f, 27.50f, 31.25f, 35 };
    
    public static float drillVertical { get { return _drillVertical[(int)SaveObject.Get<Progress>().drill]; } }
    public static float drillHorizontal { get { return _drillHorizontal[(int)SaveObject.Get<Progress>().drill]; } }
    private static float[] _moleCash = new float[] { 1f, 485, 2725, 12600, 47550, 147000 };

    public static float moleCash { get { return _moleCash[(int)SaveObject.Get<Progress>().drill]; } }

    /// <summary>
    /// Six times the regular mole payout at the same drill level. For example, at level 2 it is
    /// 2725 * 6 = 16350.
    /// </summary>
    public static float goldenMoleCash { get { return _moleCash[(int)SaveObject.Get<Progress>().drill] * 6; } }

    private static float[] _hotPepperVertical = new float[] { 6, 6, 6.672f, 7.344f, 8.016f, 8.688f, 9.36f };
    private static float[] _hotPepperHorizontal = new float[] { 18, 18, 21.2f, 24.4f, 27.6f, 30.8f, 34 };
    
     public static float hotPepperVertical { get { return _hotPepperVertical[(int)SaveObject.Get<Progress>().hotPepper]; } }
     public static float hotPepperHorizontal { get { return _hotPepperHorizontal[(int)SaveObject.Get<Progress>().hotPepper]; } }
    
    /// <summary>
    /// Both tables have six entries, so the sticky ball level must stay within 0 to 5. Only the
    /// horizontal table repeats its first value.
    /// </summary>
    private static float[] _stickyBallVertical = new float[] { 17.5f, 19.95f, 22.4f, 24.85f, 27.3f, 30 };
    private static float[] _stickyBallHorizontal = new float[] { 30, 30, 35, 40, 45, 50 };
    
     public static float stickyBallVertical { get { return _stickyBallVertical[(int)SaveObject.Get<Progress>().stickyBall]; } }
     public static float stickyBallHorizontal { get { return _stickyBallHorizontal[(int)SaveObject.Get<Progress>().stickyBall]; } }

    /// <summary>
    /// The explosives level, 0 to 7, indexes all three tables. The air variant differs only in its
    /// vertical table, because airExplosiveHorizontal also reads _explosiveHorizontal.
    /// </summary>
    private static float[] _airExplosiveVertical = new float[] { 7.5f, 8.1f, 8.7f, 9.3f, 9.9f, 10.5f, 11.1f, 11.7f };
    private static float[] _explosiveVertical = new float[] { 12.5f, 13.5f, 14.5f, 15.5f, 16.5f, 17.5f, 18.5f, 19.5f };
    private static float[] _explosiveHorizontal = new float[] { 15f, 16.43f, 17.86f, 19.29f, 20.71f, 22.14f, 23.57f, 25f };
    
     public static float airExplosiveVertical { get { return _airExplosiveVertical[(int)SaveObject.Get<Progress>().explosives]; } }
     public static float airExplosiveHorizontal { get { return _explosiveHorizontal[(int)SaveObject.Get<Progress>().explosives]; } }

     public static float explosiveVertical { get { return _explosiveVertical[(int)SaveObject.Get<Progress>().explosives]; } }
     public static float explosiveHorizontal { get { return _explosiveHorizontal[(int)SaveObject.Get<Progress>().explosives]; } }
    
    /// <summary>
    /// Indexed by the balloon level. The vertical values are the same as in _airExplosiveVertical.
    /// </summary>
    private static float[] _fireworkVertical = new float[] { 7.5f, 8.1f, 8.7f, 9.3f, 9.9f, 10.5f, 11.1f, 11.7f };
    private static float[] _fireworkHorizontal = new float[] { 5f, 5.71f, 6.43f, 7.14f, 7.86f, 8.57f, 9.29f, 10 };

     public static float fireworkVertical { get { return _fireworkVertical[(int)SaveObject.Get<Progress>().balloon]; } }
     public static float fireworkHorizontal { get { return _fireworkHorizontal[(int)SaveObject.Get<Progress>().balloon]; } }
    
    private static float[] _cashFilled = new float[] { 50, 100, 500, 3500, 20000, 90000, 340000, 1000000 };

    /// <summary>
    /// Scales the base table by 60, and airCashGummy scales it by 120. At cashFilled level 3 a
    /// ground gummy gives 3500 * 60 = 210000 and an air one gives 420000.
    /// </summary>
    public static float cashGummy { get { return _cashFilled[(int)SaveObject.Get<Progress>().cashFilled] * 60; } }
    public static float airCashGummy { get { return _cashFilled[(int)SaveObject.Get<Progress>().cashFilled] * 120; } }

    /// <summary>
    /// Counts for corrupted cop levels 0 to 7. The count rises by one at each odd level: 1 at level
    /// 0, 2 at levels 1 and 2, up to 5 at level 7.
    /// </summary>
    private static int[] _corruptedCop = new int[] { 1, 2, 2, 3, 3, 4, 4, 5 };
    
    public static int corruptedCop { get { return _corruptedCop[(int)SaveObject.Get<Progress>().corruptedCop]; } }

    /// <summary>
    /// Seven entries, so the hot pepper level that indexes it must stay within 0 to 6.
    /// </summary>
    private static float[] _pricklyPair = new float[] { 1, 7000, 30000, 150000, 250000, 500000, 1000000 };

    /// <summary>
    /// The prickly pair is the cactus, so its payout follows the hot pepper level.
    /// </summary>
    public static float pricklyCash { get { return _pricklyPair[(int)SaveObject.Get<Progress>().hotPepper]; } }

}
