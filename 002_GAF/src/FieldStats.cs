/*
 * Supplies per-stage numbers for doors, gummies and police, read from GameHelper.instance. Each
 * property branches on riftLevel. At 0 it indexes a step table by currentStep; above 0 it either
 * returns a fixed value or changes linearly with riftLevel × riftLevelMultiplier, often starting
 * near the last table entry. Air-gummy and police money are derived from ground-gummy money, so
 * changing that table moves all three.
 */
using UnityEngine;

public class FieldStats
{

	#region Door Stats

	private static float[] _doorStrength = new float[] { 55f, 85f, 120f, 160, 205f };
	public static float doorStrength
	{
		get
		{
			// At rift 0, currentStep must be 0–4. Rift levels 1–4 climb 13 per unit of riftLevel ×
			// multiplier from 205; above 4 the slope drops to 4, starting from 361. The two pieces
			// meet at rift 4 only if 4 × multiplier × 13 equals 156, which means a multiplier of
			// 3.
			if (GameHelper.instance.riftLevel == 0)
			{
				return _doorStrength[GameHelper.instance.currentStep];
			}
			if (GameHelper.instance.riftLevel <= 4)
			{
				return 205f + GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier * 13f;
			}
			else // gradually get easier after doorStrength = 361 probably
			{
				return 361f + (GameHelper.instance.riftLevel - 4) * GameHelper.riftLevelMultiplier * 4f;
			}
		}
	}

	public static float speedNeededToGothroughLastDoor = 150f;

	/// <summary>
	/// Door money is paid only at rift 0; every rift level returns 0.
	/// </summary>
	private static float[] _doorMoney = new float[] { 150f, 1100f, 7000f, 39500f, 195000f };
	public static float doorMoney
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _doorMoney[GameHelper.instance.currentStep];
			}
			else
			{
				return 0;
			}
		}
	}

	private static float[] _speedRemovedPerBlock = new float[] { .4f, .45f, .525f, .625f, .75f };
	public static float speedRemovedPerBlock
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _speedRemovedPerBlock[GameHelper.instance.currentStep];
			}
			if (GameHelper.instance.riftLevel <= 4)
			{
				// Example: riftLevel × multiplier = 6 gives .6875 + 6 × .0167 ≈ .7877. Above rift
				// 4 the slope falls to .00667, starting from .8378.
				return .6875f + GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier * .0167f;
			}
			else
			{
				return .8378f + (GameHelper.instance.riftLevel - 4) * GameHelper.riftLevelMultiplier * .00667f;
			}
		}
	}

	#endregion

	#region GroundGummy Stats

	private static float[] _groundGummyBoost = new float[] { -1.85f, -3.95f, -5.9f, -8.05f, -10.5f };
	public static float groundGummyBoost
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _groundGummyBoost[GameHelper.instance.currentStep];
			}
			// Drops by about .6 per unit of riftLevel × multiplier below -10.5, the last table
			// entry.
			return -10.5f - GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier * .59999996f;
		}
	}

	private static float[] _groundGummyBounce = new float[] { 2f, 2f, 2f, 2f, 2f };
	public static float groundGummyBounce
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _groundGummyBounce[GameHelper.instance.currentStep];
			}
			return 2f;
		}
	}

	private static float[] _groundGummyStomp = new float[] { .1f, .095f, .09f, .085f, .08f };
	public static float groundGummyStomp
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _groundGummyStomp[GameHelper.instance.currentStep];
			}
			return .08f;
		}
	}

	/// <summary>
	/// Nine entries: indices 0–4 serve the steps at rift 0, and groundGummyMoney reuses 5–8 as rift
	/// tiers.
	/// </summary>
	public static float[] _groundGummyMoney = new float[] { 9f, 45f, 202f, 708f, 1415f, 2520f, 7182, 20059, 54905 };
	public static float groundGummyMoney
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _groundGummyMoney[GameHelper.instance.currentStep];
			}
			// Tiers step on riftLevel × multiplier at 3, 6, 9 and 12; beyond 12 each unit adds
			// 250. Example: a product of 16 gives 54905 + 4 × 250 = 55905.
			if (GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier <= 3)
			{
				return _groundGummyMoney[5];
			}
			if (GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier <= 6)
			{
				return _groundGummyMoney[6];
			}
			if (GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier <= 9)
			{
				return _groundGummyMoney[7];
			}
			if (GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier <= 12)
			{
				return _groundGummyMoney[8];
			}
			else
			{
				return _groundGummyMoney[8] + (GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier - 12) * 250;
			}
		}
	}


	#endregion

	#region AirGummy Stats

	/// <summary>
	/// Zero-filled by construction and not written in this class, so every branch of airGummyBoost
	/// returns 0.
	/// </summary>
	private static float[] _airGummyBoost = new float[5];
	public static float airGummyBoost
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _airGummyBoost[GameHelper.instance.currentStep];
			}
			else
			{
				return 0;
			}
		}
	}

	private static float[] _airGummyBounce = new float[] { 3f, 3f, 3f, 3f, 3f };
	public static float airGummyBounce
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				// Step values get .25 added, giving 3.25, while rift levels return a flat 3.
				return _airGummyBounce[GameHelper.instance.currentStep] + .25f;
			}
			return 3f;
		}
	}

	private static float[] _airGummyStomp = new float[] { .2f, .18f, .16f, .14f, .12f };
	public static float airGummyStomp
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _airGummyStomp[GameHelper.instance.currentStep];
			}
			return .08f;
		}
	}

	public static float airGummyMoney
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				// Equals groundGummyMoney times 1.5 at rift 0; for example, step 2 gives 202 × 1.5
				// = 303.
				return _groundGummyMoney[GameHelper.instance.currentStep] * 1.5f;
			}
			return groundGummyMoney * 1.5f;
		}
	}

	#endregion

	#region Police Stats

	/// <summary>
	/// Six entries, one more than the other step tables, with 0 last. Rift levels continue from -21
	/// and fall by 1.33 per unit of riftLevel × multiplier.
	/// </summary>
	private static float[] _groundSlowing = new float[] { -4f, -8f, -12f, -16f, -20f, 0 };
	public static float groundSlowing
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _groundSlowing[GameHelper.instance.currentStep];
			}
			return -21 - GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier * 1.33f;
		}
	}

	private static float[] _policeSlowing = new float[] { -14f, -21f, -29f, -38f, -48f };
	public static float policeSlowing
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _policeSlowing[GameHelper.instance.currentStep];
			}
			// Rift levels subtract 2 per unit of riftLevel × multiplier from the last step value,
			// -48.
			return -48 - GameHelper.instance.riftLevel * GameHelper.riftLevelMultiplier * 2;
		}
	}

	private static float[] _policeBounce = new float[] { 1, 1, 1, 1, 1 };
	public static float policeBounceBoost
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _policeBounce[GameHelper.instance.currentStep];
			}
			return 1f;
		}
	}

	private static float[] _policeStomp = new float[] { 0.05f, 0.045f, 0.04f, 0.035f, 0.03f };
	public static float policeStomp
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				return _policeStomp[GameHelper.instance.currentStep];
			}
			return 0f;
		}
	}

	public static float policeMoney
	{
		get
		{
			if (GameHelper.instance.riftLevel == 0)
			{
				// One fifth of the ground-gummy money; step 2 gives 40.4.
				return _groundGummyMoney[GameHelper.instance.currentStep] * .2f;
			}
			return groundGummyMoney * .2f;
		}
	}

	#endregion
}
