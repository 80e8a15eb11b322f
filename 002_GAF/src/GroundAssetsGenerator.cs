/*
 * Spawns pooled foreground decoration sprites under this object as it scrolls. Each frame the drop
 * in x since the last frame is taken off a countdown distance; when the countdown reaches zero an
 * asset is created and the countdown is reset to a random value between minDistForAsset and
 * maxDistForAsset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroundAssetsGenerator : MonoBehaviour {
	public string myAssets;
	private string myGroundPath;
	public Stack<GameObject> myAssetsStack;

	public float minDistForAsset;
	public float maxDistForAsset;
	float curDistForAsset;
	int timeTillNextAsset;
	float lPosX;

	void Awake() {
		myGroundPath = "Backgrounds/bgSoClose/bgAssetSoClose";
		myAssetsStack = Pooled.GetStack(myGroundPath);
	}

	void Update() {
		float distMoved = lPosX - transform.position.x;
		curDistForAsset -= distMoved;
		
		if(curDistForAsset <= 0) {
			curDistForAsset = Random.Range(minDistForAsset,maxDistForAsset);
			CreateAsset();
		} 
		lPosX = transform.position.x;
	}

	void CreateAsset(float xPos = 2000) {
		GameObject go = Pooled.instantiate(myGroundPath, Vector3.zero, myAssetsStack);
		go.transform.parent = transform;
		go.transform.position = new Vector3(xPos,0,0);
		// Keeps the local x that results from the world position just set, but zeroes local y and
		// z.
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, 0, 0);
		tk2dSprite sp = go.GetComponent<tk2dSprite>();
		int max = 2;
		if(myAssets == "6") max = 2;
		// Random.Range with ints excludes its upper bound, so with max 2 the suffix is 0 or 1.
		sp.SetSprite("env" + myAssets + "_bgForeground_00"
			 + Random.Range(0, max)
			 );
	}
}
