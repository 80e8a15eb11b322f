/*
 * Maps saved upgrade and opponent levels to gameplay numbers. Nearly every property fetches the
 * current Progress from SaveObject and uses one of its level fields as an index into a private
 * table, so each value follows the latest saved level and nothing is cached. The three speed-bonus
 * properties instead sum weighted terms from seven upgrade levels, each scaled by a matching
 * public Length divisor. Opponent properties first switch on curOpponent to choose a level field,
 * then index either a per-opponent table or a shared launch table at an offset. A level outside
 * its table's range throws IndexOutOfRangeException.
 */
using System;
using UnityEngine;

public class CharacterStats {
    /// <summary>
    /// These are divisors in speedAddGround, speedAdd and speedAddCop. Each term is multiplied by 9
    /// and divided by its Length, so 9 leaves a term unchanged and 8 scales it by 1.125. They are
    /// public and mutable, and a zero would give non-finite sums.
    /// </summary>
    public static float bouncinessLength = 9;
	public static float maxStompLength = 9;
	public static float oilLength = 9;
	public static float extractorLength = 9;
	public static float pickpocketLength = 9;
	public static float speedometerLength = 9;
	public static float launchPowerLength = 9;
	public static float bodybuildingLength = 9;
	public static float cakecarverLength = 9;
	public static float luckLength = 8;
	public static float strengthLength = 8;
	public static float copControlLength = 8;
	public static float pantsonfireLength = 3;






	/// <summary>
	/// Reads the same table and level field as maxStomp, so both properties return the same value.
	/// </summary>
	public static int helpBoostSpd
	{
		get
		{
			return _maxStomp[(int)SaveObject.Get<Progress>().maxStomp];
		}
	}

	/// <summary>
	/// Ten entries, so the maxStomp level must be 0–9; level n yields n + 1.
	/// </summary>
	private static int[] _maxStomp = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }; // max stomb = upgrade boost speed
	public static int maxStomp
	{
		get
		{
			return _maxStomp[(int)SaveObject.Get<Progress>().maxStomp];
		}
	}

	/// <summary>
	/// Rises by .0111 per level, from 0 at level 0 to .0999 at level 9.
	/// </summary>
	private static float[] _bounciness = new float[] { 0f, .0111f, .0222f, .0333f, .0444f, .0555f, .0666f, .0777f, .0888f, .0999f };
	public static float bounciness
	{
		get
		{
			return _bounciness[(int)SaveObject.Get<Progress>().bounciness];
		}
	}

	/// <summary>
	/// Steps by 3 per level, and the sum below reuses this one table for every upgrade term.
	/// </summary>
	private static float[] _speedAddGround = new float[] { 0f, 3f, 6f, 9f, 12, 15f, 18f, 21f, 24, 27f };
	public static float speedAddGround
	{
		get
		{
			// The weights .3, .2, .2, .1, .05, .05 and .1 add up to 1. Example: oil level 2 with
			// all others 0 gives 6 × 9 / 9 × .3 = 1.8. Adding copControl level 4 adds 12 × 9 / 8 ×
			// .05 = .675.
			return _speedAddGround[(int)SaveObject.Get<Progress>().oil]*9/oilLength*.3f +
                _speedAddGround[(int)SaveObject.Get<Progress>().bounciness]*9 / bouncinessLength*.2f +
				_speedAddGround[(int)SaveObject.Get<Progress>().extractor] * 9 / extractorLength * .2f +
				_speedAddGround[(int)SaveObject.Get<Progress>().bodybuilding] * 9 / bodybuildingLength * .1f +
				_speedAddGround[(int)SaveObject.Get<Progress>().copControl] * 9 / copControlLength * .05f +
				_speedAddGround[(int)SaveObject.Get<Progress>().launchPower] * 9 / launchPowerLength * .05f +
				_speedAddGround[(int)SaveObject.Get<Progress>().maxStomp] * 9 / maxStompLength * .1f;
		}
	}

	private static float[] _speedAdd = new float[] { 0f, 1.75f, 3.5f, 5.25f, 7f, 8.75f, 10.5f, 12.25f, 14f, 15.75f };
	public static float speedAdd
	{
		get
		{
            // Same shape with the 1.75-step table; extractor carries the largest weight, .44, and
            // the weights again sum to 1. Example: extractor level 4 alone gives 7 × .44 = 3.08.
            return _speedAdd[(int)SaveObject.Get<Progress>().oil] * 9 / oilLength * .13f +
                _speedAdd[(int)SaveObject.Get<Progress>().bounciness] * 9 / bouncinessLength * .13f +
				_speedAdd[(int)SaveObject.Get<Progress>().extractor] * 9 / extractorLength * .44f +
				_speedAdd[(int)SaveObject.Get<Progress>().bodybuilding] * 9 / bodybuildingLength * .1f +
				_speedAdd[(int)SaveObject.Get<Progress>().copControl] * 9 / copControlLength * .05f +
				_speedAdd[(int)SaveObject.Get<Progress>().launchPower] * 9 / launchPowerLength * .05f +
				_speedAdd[(int)SaveObject.Get<Progress>().maxStomp] * 9 / maxStompLength * .1f;
		}
	}

	private static float[] _speedAddCop = new float[] { 0f, 5f, 10f, 15f, 20f, 25f, 30f, 35f, 40f, 45f }; // 45
	public static float speedAddCop
	{
		get
		{
            // copControl dominates at .45, bodybuilding follows at .16, and the weights sum to 1.
            // Example: with copControlLength 8, copControl level 2 alone gives 10 × 9 / 8 × .45 =
            // 5.0625.
            return _speedAddCop[(int)SaveObject.Get<Progress>().oil] * 9 / oilLength * .08f +
                _speedAddCop[(int)SaveObject.Get<Progress>().bounciness] * 9 / bouncinessLength * .08f +
                _speedAddCop[(int)SaveObject.Get<Progress>().extractor] * 9 / extractorLength * .08f +
				_speedAddCop[(int)SaveObject.Get<Progress>().bodybuilding] * 9 / bodybuildingLength * .16f +
				_speedAddCop[(int)SaveObject.Get<Progress>().copControl] * 9 / copControlLength * .45f +
				_speedAddCop[(int)SaveObject.Get<Progress>().launchPower] * 9 / launchPowerLength * .05f +
				_speedAddCop[(int)SaveObject.Get<Progress>().maxStomp] * 9 / maxStompLength * .1f;
		}
	}

	/// <summary>
	/// Starts at 30 at level 0 and adds 10 per level.
	/// </summary>
	private static float[] _launchPower = new float[] { 30f, 40f, 50f, 60f, 70f, 80f, 90f, 100f, 110f, 120f };
	public static float launchPower
	{
		get
		{
			return _launchPower[(int)SaveObject.Get<Progress>().launchPower];
		}
	}

	/// <summary>
	/// Starts at 65 and adds 35 per level, so level 3 reads 170.
	/// </summary>
	private static float[] _speedometer = new float[] { 65f, 100f, 135f, 170f, 205f, 240f, 275f, 310f, 345f, 380f };
	public static float speedometer
	{
		get
		{
			return _speedometer[(int)SaveObject.Get<Progress>().speedometer];
		}
	}

	/// <summary>
	/// Uses a level passed in by the caller instead of the saved one; the level must be 0–9.
	/// </summary>
	public static float speedometerForShake(int level)
	{
		return _speedometer[level];
	}

	/// <summary>
	/// Multiplier rises from 1 by .1 per level, except the last step, which jumps from 1.8 to 2.
	/// </summary>
	private static float[] _pickpocket = new float[] { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 2f };
	public static float pickpocket
	{
		get
		{
			return _pickpocket[(int)SaveObject.Get<Progress>().pickpocket];
		}
	}

	/// <summary>
	/// Nine entries, so the strength level must be 0–8; from level 1 on, each step adds 20.
	/// </summary>
	private static float[] _strength = new float[] { 0f, 15f, 35f, 55f, 75f, 95f, 115f, 135f, 155f };
	public static float strength
	{
		get
		{
			return _strength[(int)SaveObject.Get<Progress>().strength];
		}
	}

	/// <summary>
	/// Grows by widening steps, from 1 at level 0 to 28 at level 9.
	/// </summary>
	private static float[] _bodybuilding = new float[] { 1f, 2f, 3.5f, 5.5f, 8f, 11f, 14.5f, 18.2f, 23f, 28f };
	public static float bodybuilding
	{
		get
		{
			return _bodybuilding[(int)SaveObject.Get<Progress>().bodybuilding];
		}
	}

	/// <summary>
	/// Falls by .25 per level and turns negative from level 5; level 4 is exactly 0.
	/// </summary>
	private static float[] _cakecarver = new float[] { 1f, .75f, .5f, .25f, 0, -.25f, -.5f, -.75f, -1, -1.25f };
	public static float cakecarver
	{
		get
		{
			return _cakecarver[(int)SaveObject.Get<Progress>().cakecarver];
		}
	}

	/// <summary>
	/// Fixed at 80 whatever the saved progress.
	/// </summary>
	public static float cakeCarveRadius
	{
		get
		{
			return 80;
		}
	}

	/// <summary>
	/// Level n yields n; nine entries allow levels 0–8.
	/// </summary>
	private static int[] _luck = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
	public static int luck
	{
		get
		{
			return _luck[(int)SaveObject.Get<Progress>().luck];
		}
	}

	/// <summary>
	/// Five names, the same count as the curOpponent cases 0–4 handled below.
	/// </summary>
	public static string[] opponents = new string[] { "AnnouncerGummy", "Bernerds", "ChocolateBunny", "IceCreamWizard", "MechaAnnouncerGummy" };

	/// <summary>
	/// Each opponent's table is indexed by that opponent's saved level. Lengths shrink from nine to
	/// four, which bounds each opponent's level range.
	/// </summary>
	static float[] _opponent1Health = new float[] { 666f, 10f, 19f, 30f, 43f, 57f, 71f, 83f, 93f };
	static float[] _opponent2Health = new float[] { 666f, 30f, 50f, 73f, 100f, 128f, 157f, 185f };
	static float[] _opponent3Health = new float[] { 666f, 61f, 91f, 124f, 160f, 196f, 231f };
	static float[] _opponent4Health = new float[] { 666f, 110f, 152f, 198f, 247f, 278f };
	static float[] _opponent5Health = new float[] { 666f, 275f, 326f, 370f };

	public static float opponentMoney
	{
		get
		{
			// curOpponent picks which table and level field to read, and any value outside 0–4
			// falls through to 0. Example: curOpponent 1 with opponent2 level 3 returns 45000.
			switch (SaveObject.Get<Progress>().curOpponent)
			{
				case 0:
					return _opponent1Money[(int)SaveObject.Get<Progress>().opponent1];
				case 1:
					return _opponent2Money[(int)SaveObject.Get<Progress>().opponent2];
				case 2:
					return _opponent3Money[(int)SaveObject.Get<Progress>().opponent3];
				case 3:
					return _opponent4Money[(int)SaveObject.Get<Progress>().opponent4];
				case 4:
					return _opponent5Money[(int)SaveObject.Get<Progress>().opponent5];
			}
			return 0;
		}
	}

	/// <summary>
	/// Lengths match the health tables, nine down to four, so one level field safely indexes both.
	/// </summary>
	static float[] _opponent1Money = new float[] { 1f, 150f, 400f, 2750f, 28000f, 240000, 1620000, 9275000, 60000000 };
	static float[] _opponent2Money = new float[] { 2f, 700f, 4500f, 45000f, 400000, 2800000, 16500000, 100000000 };
	static float[] _opponent3Money = new float[] { 3f, 5650f, 55000f, 500000, 3400000, 20200000, 125000000 };
	static float[] _opponent4Money = new float[] { 4f, 65000f, 600000, 4000000, 24000000, 150000000 };
	static float[] _opponent5Money = new float[] { 5f, 5300000, 31500000, 200000000 };


	public static float opponentHealth
	{
		get
		{
			// Same dispatch as opponentMoney, reading the health tables with the same level
			// fields.
			switch (SaveObject.Get<Progress>().curOpponent)
			{
				case 0:
					return _opponent1Health[(int)SaveObject.Get<Progress>().opponent1];
				case 1:
					return _opponent2Health[(int)SaveObject.Get<Progress>().opponent2];
				case 2:
					return _opponent3Health[(int)SaveObject.Get<Progress>().opponent3];
				case 3:
					return _opponent4Health[(int)SaveObject.Get<Progress>().opponent4];
				case 4:
					return _opponent5Health[(int)SaveObject.Get<Progress>().opponent5];
			}
			return 0;
		}
	}

	/// <summary>
	/// All opponents share these nine-entry tables; each opponent's level is shifted by an offset
	/// so later opponents start further along.
	/// </summary>
	static float[] _opponentDefendLaunch = new float[] { .8f, .8f, .9f, 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f };
	static float[] _opponentNormalLaunch = new float[] { 1, 1.25f, 1.33f, 1.42f, 1.5f, 1.58f, 1.67f, 1.75f, 1.833f };
	static float[] _opponentPerfectLaunch = new float[] { 1f, 1.5f, 1.67f, 1.83f, 2f, 2.17f, 2.33f, 2.5f, 2.67f };

	public static float opponentDefendLaunch
	{
		get
		{
			// Offsets are 0, 1, 2, 3 and 5 for opponents 0–4. Example: curOpponent 4 with
			// opponent5 level 2 reads index 7, giving defend 1.4, normal 1.75 and perfect 2.5.
			switch (SaveObject.Get<Progress>().curOpponent)
			{
				case 0:
					return _opponentDefendLaunch[(int)SaveObject.Get<Progress>().opponent1];
				case 1:
					return _opponentDefendLaunch[(int)SaveObject.Get<Progress>().opponent2 + 1];
				case 2:
					return _opponentDefendLaunch[(int)SaveObject.Get<Progress>().opponent3 + 2];
				case 3:
					return _opponentDefendLaunch[(int)SaveObject.Get<Progress>().opponent4 + 3];
				case 4:
					return _opponentDefendLaunch[(int)SaveObject.Get<Progress>().opponent5 + 5];
			}
			return 0;
		}
	}

	public static float opponentNormalLaunch
	{
		get
		{
			// Same offsets as opponentDefendLaunch, applied to the normal-launch table.
			switch (SaveObject.Get<Progress>().curOpponent)
			{
				case 0:
					return _opponentNormalLaunch[(int)SaveObject.Get<Progress>().opponent1];
				case 1:
					return _opponentNormalLaunch[(int)SaveObject.Get<Progress>().opponent2 + 1];
				case 2:
					return _opponentNormalLaunch[(int)SaveObject.Get<Progress>().opponent3 + 2];
				case 3:
					return _opponentNormalLaunch[(int)SaveObject.Get<Progress>().opponent4 + 3];
				case 4:
					return _opponentNormalLaunch[(int)SaveObject.Get<Progress>().opponent5 + 5];
			}
			return 0;
		}
	}

	public static float opponentPerfectLaunch
	{
		get
		{
			// Same offsets as opponentDefendLaunch, applied to the perfect-launch table.
			switch (SaveObject.Get<Progress>().curOpponent)
			{
				case 0:
					return _opponentPerfectLaunch[(int)SaveObject.Get<Progress>().opponent1];
				case 1:
					return _opponentPerfectLaunch[(int)SaveObject.Get<Progress>().opponent2 + 1];
				case 2:
					return _opponentPerfectLaunch[(int)SaveObject.Get<Progress>().opponent3 + 2];
				case 3:
					return _opponentPerfectLaunch[(int)SaveObject.Get<Progress>().opponent4 + 3];
				case 4:
					return _opponentPerfectLaunch[(int)SaveObject.Get<Progress>().opponent5 + 5];
			}
			return 0;
		}
	}

	/// <summary>
	/// Four entries, so fuelFajitaUpgrade must be 0–3; fuelAdd reads the same level.
	/// </summary>
	private static float[] _fuelRegen = new float[] { .006f, .007f, .008f, .009f };
	/// <summary>
	/// Fuel regen in seconds
	/// </summary>
	public static float fuelRegen
	{
		get
		{
			return _fuelRegen[(int)SaveObject.Get<Progress>().fuelFajitaUpgrade];
		}
	}

	private static float[] _fuelAdd = new float[] { 3, 4, 5, 6 };
	public static float fuelAdd
	{
		get
		{
			return _fuelAdd[(int)SaveObject.Get<Progress>().fuelFajitaUpgrade];
		}
	}

	/// <summary>
	/// All three chili tables read chiliBombUpgrade, so one level sets horizontal, radius and
	/// vertical values together, and it must be 0–3.
	/// </summary>
	private static float[] _chiliBoomHorizontal = new float[] { 100f, 150f, 200f, 250f };
	public static float chiliBoomHorizontal
	{
		get
		{
			return _chiliBoomHorizontal[(int)SaveObject.Get<Progress>().chiliBombUpgrade];
		}
	}

	private static float[] _chiliBoomExplosRadius = new float[] { 375f, 425f, 475f, 575f };
	/// <summary>
	/// The size of the blast radius of the explosion.
	/// </summary>
	public static float chiliBoomExplosRadius
	{
		get
		{
			return _chiliBoomExplosRadius[(int)SaveObject.Get<Progress>().chiliBombUpgrade];
		}
	}

	private static float[] _chiliBoomVertical = new float[] { 50, 55, 60, 65 };
	public static float chiliBoomVertical
	{
		get
		{
			return _chiliBoomVertical[(int)SaveObject.Get<Progress>().chiliBombUpgrade];
		}
	}

	/// <summary>
	/// Both pepper tables read paparazziPepperUpgrade, which must be 0–3.
	/// </summary>
	private static float[] _pepperSpeedMult = new float[] { 1.3f, 1.45f, 1.6f, 1.75f };
	public static float pepperSpeedMult
	{
		get
		{
			return _pepperSpeedMult[(int)SaveObject.Get<Progress>().paparazziPepperUpgrade];
		}
	}

	private static float[] _pepperHurtMult = new float[] { 1.25f, 1.5f, 1.75f, 2 };
	public static float pepperHurtMult
	{
		get
		{
			return _pepperHurtMult[(int)SaveObject.Get<Progress>().paparazziPepperUpgrade];
		}
	}

	/// <summary>
	/// Starts at 2 and adds .75 per level across four levels.
	/// </summary>
	private static float[] _cashDoublerTime = new float[] { 2f, 2.75f, 3.5f, 4.25f };
	public static float cashDoublerTime
	{
		get
		{
			return _cashDoublerTime[(int)SaveObject.Get<Progress>().cashDoubleUpgrade];
		}
	}
}
