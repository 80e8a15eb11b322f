/*
 * Static shop price tables, per-chest-level cash and icon tables, and a helper that picks the next
 * chest's icon. Each int[] holds ascending amounts that are read by index. Each Minus1 table is
 * its tier's table without the first entry, so index i there equals index i + 1 of the full tier.
 * nextChest reads the chest level from Progress and clamps it so the lookup stays inside
 * chestGraph.
 */
using UnityEngine;
using System;


public class ShopStats
{
    /// <summary>
    /// Tiers 1 to 5 shrink step by step. For example, the first entries are 1500, 1350, 1200, 1050
    /// and 900, a drop of 150 per tier.
    /// </summary>
    public static int[] pricesMCTier1 = new int[]
    {
        1500, 12750, 95000, 595000, 3250000, 15500000, 82250000, 375500000, 1500000000
    };


    public static int[] pricesMCTier2 = new int[]
    {
        1350, 11500, 85000, 535000, 2950000, 14000000, 75000000, 340000000, 1350000000
    };

    public static int[] pricesMCTier2Minus1 = new int[]
    {
        11500, 85000, 535000, 2950000, 14000000, 75000000, 340000000, 1350000000
    };

    public static int[] pricesMCTier3 = new int[]
    {
        1200, 10000, 75000, 475000, 2600000, 12250000, 65500000, 300000000, 1200000000
    };

    public static int[] pricesMCTier3Minus1 = new int[]
    {
        10000, 75000, 475000, 2600000, 12250000, 65500000, 300000000, 1200000000
    };

    public static int[] pricesMCTier4 = new int[]
    {
        1050, 8750, 65500, 415000, 2250000, 10500000, 57500000, 265500000, 1000000000
    };

    public static int[] pricesMCTier4Minus1 = new int[]
    {
        8750, 65500, 415000, 2250000, 10500000, 57500000, 265500000, 1000000000
    };

    public static int[] pricesMCTier5 = new int[]
    {
        900, 7500, 56000, 350000, 1950000, 9250000, 49500000, 225700000, 900000000
    };

    public static int[] pricesMCTier5Minus1 = new int[]
    {
        7500, 56000, 350000, 1950000, 9250000, 49500000, 225700000, 900000000
    };

    public static int[] pricesElasticCables = new int[]
    {
        450, 6100, 50500, 355000, 2155000, 11150000, 64000000, 300000000, 1200000000
    };

    public static int[] pricesRocketSlam = new int[]
    {
        550, 7150, 59000, 415000, 2500000, 12750000, 74000000, 340000000, 1350000000
    };

    public static int[] pricesSpeedometer = new int[]
    {
        2000, 14000, 100000, 635000, 3500000, 17000000, 87250000, 400000000, 1575000000
    };

    public static int[] pricesCakeCarver = new int[]
    {
        2500, 15500, 110000, 675000, 3750000, 18500000, 92500000, 417750000, 1650000000
    };

    /// <summary>
    /// Nine values that rise by 100000 per index, from 5199999 to 5999999.
    /// </summary>
    public static int[] pantsOnFire = new int[]
    {
         5199999, 5299999, 5399999, 5499999, 5599999, 5699999, 5799999, 5899999, 5999999
    };

    /// <summary>
    /// From here on the tables differ in length, from seven entries down to one, so check each
    /// index against that table's own Length.
    /// </summary>
    public static int[] punch = new int[]
    {
        750, 16500, 209000, 2250000, 20250000, 155000000, 1000000000
    };

    public static int[] barrel = new int[]
    {
        5000, 42500, 350000, 2750000, 21000000, 155000000, 1100000000
    };

    public static int[] flappy = new int[]
    {
        22500, 270000, 2800000, 25000000, 185250000, 1200000000
    };

    public static int[] boot = new int[]
    {
        225000, 1700000, 11150000, 65000000, 310000000, 1300000000
    };

    public static int[] drill = new int[]
    {
        1250000, 7500000, 45000000, 250000000, 1400000000
    };

    public static int[] honey = new int[]
    {
        4500000, 22500000, 100000000, 415000000, 1500000000
    };

    public static int[] explosives = new int[]
    {
        4000, 48000, 485000, 4125000, 29500000, 175000000, 900000000
    };

    public static int[] cops = new int[]
    {
        12500, 127500, 1000000, 7500000, 45000000, 210000000, 850000000
    };

    public static int[] jetpack = new int[]
    {
        3000, 39000, 415000, 3500000, 27000000, 160000000, 800000000
    };

    public static int[] cash = new int[]
    {
        2000, 28000, 320000, 3000000, 23150000, 145500000, 750000000
    };

    public static int[] opponent1 = new int[]
    {
        666, 2000, 20000, 200000, 2000000, 35000000, 335000000, 1750000000
    };

    public static int[] opponent2 = new int[]
    {
        100, 17500, 175000, 1775000, 38750000, 385000000, 1750000000
    };

    public static int[] opponent3 = new int[]
    {
        15000, 150000, 1550000, 42500000, 450000000, 1750000000
    };

    public static int[] opponent4 = new int[]
    {
        125000, 1250000, 46250000, 515000000, 1750000000
    };

    public static int[] opponent5 = new int[]
    {
        50000000, 600000000, 1750000000
    };

    /// <summary>
    /// The four upgrade tables have three entries each, and chili, fuel, paparazzi and doubleMoney
    /// each hold a single value.
    /// </summary>
    public static int[] chiliBombUpgrade = new int[]
    {
        600000, 40000000, 2000000000
    };

    public static int[] chili = new int[]
    {
        500000000
    };

    public static int[] fuelFajitaUpgrade = new int[]
    {
        500000, 35000000, 1900000000
    };

    public static int[] fuel = new int[]
    {
        375000000
    };

    public static int[] paparazziPepperUpgrade = new int[]
    {
        400000, 30000000, 1800000000
    };

    public static int[] paparazzi = new int[]
    {
        250000000
    };

    /// <summary>
    /// The last entry, 2100000000, is the largest amount here and sits close to int.MaxValue
    /// (2147483647), so a higher price would not fit in int.
    /// </summary>
    public static int[] cashDoubleUpgrade = new int[]
    {
        750000, 47500000, 2100000000
    };

    public static int[] doubleMoney = new int[]
    {
        250000000
    };


    /// <summary>
    /// Ten entries, one for each chest level 0 to 9, as in chestCash and chestGraph. The first two
    /// hold 0.
    /// </summary>
    public static int[] keysForChest = new int[]{
        0, 0, 14, 34, 54, 77, 104, 126, 147, 177
    };

    /// <summary>
    /// Rows are chest levels 0 to 9 and columns are the three tiers, at the same positions as in
    /// chestGraph. For example, level 3, tier 2 gives 25000. Rows 0 and 1 are identical.
    /// </summary>
    public static int[][] chestCash = new int[][] {
        new int[]{125, 200, 500},
        new int[]{125, 200, 500},
        new int[]{1000, 1500, 3750},
        new int[]{6000, 10000, 25000},
        new int[]{35000, 50000, 135000},
        new int[]{170000, 260000, 670000},
        new int[]{715000, 1100000, 2850000},
        new int[]{3400000, 5200000, 13500000},
        new int[]{14000000, 21500000, 57500000},
        new int[]{50000000, 75000000, 200000000}
    };

    /// <summary>
    /// Every row lists the same three icon names in the same order, so the icon depends only on the
    /// column.
    /// </summary>
    public static string[][] chestGraph = new string[][] {
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
            "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
        new string[]{
           "ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"
        },
    };

    public static string nextChest()
    {
        // At the last chest level, the last chest is returned.
        var chestLevel = Math.Min(SaveObject.Get<Progress>().chestLevel+1, chestGraph.Length - 1);
        var tmp = chestGraph[chestLevel];
        // Takes the last column, so the result is the third icon of the chosen row.
        var maxTier = chestGraph[chestLevel].Length - 1;
        return tmp[maxTier];
    }
}
