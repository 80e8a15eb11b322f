/*
 * Unity component that holds timing state for ads, double money, chests, the pinata and sales;
 * adBias starts at 1 and the flashSold list starts empty.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Times : MonoBehaviour {

	public int now;
	public float adTime;
	public float adBias = 1f;
	
	public ObscuredFloat doubleMoneyTimeLeft;
	public float lastDoubleMoneyUpdate;

	public ObscuredFloat lastChestOpened;
	public float lastChestUpdate;
	public ObscuredFloat lastPinataTick;

	public float nextSale;
	public float lastNextSaleUpdate;

	public float saleFinish;
	public float lastSaleFinishUpdate;

	public bool inSale;
	public float lastTotalTimeUpdate;
	public float addedTime;

    public List<string> flashSold = new List<string>();

    public ObscuredBool pinataReady;
}
