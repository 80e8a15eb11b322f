/*
 * Lists the reward kinds a lottery draw can grant.
 */
using UnityEngine;

public enum LotoRewards
{
	discount,
	chest,
	twiceMoney,
	chiliBomb,
	fuelFajita,
	paparazziPepper,
	drill
}
