/*
 * Lays out numbered level markers between x = 0 and the x of the "right" child. For an item it
 * places maxLevel markers taken from the allLevels pool and stamps those below the item level.
 * Chest mode places keysForChest.Length - 2 markers against chestLevel. Unused pool objects are
 * moved to world position -1000.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowLevels : ShopItemPart {

	float leftmost;
	float rightmost;
	public GameObject[] allLevels;
	List<GameObject> allLevelsL;
	public bool isChest=false;
	// Use this for initialization
	void Awake () {
		leftmost =0f;
		rightmost = transform.FindChild("right").localPosition.x;
		
		if (isChest) {
			Master.caller.Listen("updateUpgradeChest", updateChest);
		}
	}

	void OnEnable() {
		if (isChest) {
			updateChest();
		}
	}

	public override void UpdateMe() {
		if (isChest) {
			updateChest();
		}
		allLevelsL = new List<GameObject>(allLevels);
		
		float range = rightmost-leftmost;
		// Example: with right at 80 and maxLevel 4, span is 20 and the marker centres fall at 10,
		// 30, 50 and 70.
		float span = range/(item.maxLevel);
		
		int lol=item.maxLevel;
		int sum = item.curTitle.Length;
		while(lol-->0) {
			float from = leftmost + (span) * (lol+.5f);
			
			// The pool pick is derived only from the title's characters, so the same title always
			// gets the same objects. It needs a non-empty title and at least maxLevel pool
			// entries.
			sum += item.curTitle[Mathf.Min(lol,item.curTitle.Length-1)];
			sum %=10;
			int chosenOne =(sum*lol)%allLevelsL.Count;
			GameObject got = allLevelsL[chosenOne];
			allLevelsL.RemoveAt(chosenOne);
			got.transform.localPosition = new Vector3(from,0,-1);

			// Labels run from 1 to maxLevel. A marker counts as acquired when its index is below
			// the truncated level, so level 2 stamps markers 1 and 2.
			got.GetComponent<ShowLevelsPart>().start(span,lol+1,lol<(int)item.level);
		}
		lol = allLevelsL.Count;
		while(lol-->0) {
			allLevelsL[lol].transform.position = new Vector3(-1000,-1000,-1000);;
		}
		base.UpdateMe();
	}
	
	void updateChest() {
		allLevelsL = new List<GameObject>(allLevels);
		float range = rightmost-leftmost;
		float span = range/ (ShopStats.keysForChest.Length-2);
		int lol = ShopStats.keysForChest.Length-2;
		//also the display
		while(lol-->0) {
			
			float from = leftmost + (span) * (lol+.5f);
			
			// Chest mode takes pool objects in order. A marker is acquired when its index is below
			// chestLevel - 1, so chestLevel 3 stamps markers 1 and 2.
			int chosenOne = 0;
			GameObject got = allLevelsL[chosenOne];
			allLevelsL.RemoveAt(chosenOne);
			got.transform.localPosition = new Vector3(from,0,-1);
			
			got.GetComponent<ShowLevelsPart>().start(span,lol+1,lol<(int)SaveObject.Get<Progress>().chestLevel-1);
		}
		lol = allLevelsL.Count;
		while(lol-->0) {
			allLevelsL[lol].transform.position = new Vector3(-1000,-1000,-1000);;
		}
	}
}
