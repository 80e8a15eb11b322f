/*
 * Spawns pooled cloud sprites as this object scrolls. Update counts leftward travel and spawns a
 * cloud at x 2000 whenever the distance budget runs out. For myCloud "1", Start also scatters five
 * clouds after a short wait. Each cloud gets a random height, stronger alpha, sprite variant, size
 * and horizontal flip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudGenerator : MonoBehaviour {
	public string myCloud;
	private string myCloudPath;

	public Stack <GameObject> myCloudStack;
	
	public float minDistForCloud;
	public float maxDistForCloud;
	private float curDistForCloud;
	public float minCloudHeight;
	public float maxCloudHeight;
	public Color color;
	
	private int timeTillNextCloud;
	
	public float minScale;
	public float maxScale;
	
	void Awake () {
		myCloudPath = "Backgrounds/clouds/cloud";
		myCloudStack = Pooled.GetStack (myCloudPath);
	}


	void Start () {
		if (myCloud == "1") {
			PuppetMaster.WaitToDo (() => {
				CreateCloud (Random.Range (-200, 800));
				CreateCloud (Random.Range (0, 1000));
				CreateCloud (Random.Range (400, 1400));
				CreateCloud (Random.Range (800, 1800));
				CreateCloud (Random.Range (1200, 2200));
			}, 1);
		}
	}
	
	void Update () {
		// Only leftward movement counts, since Mathf.Max drops rightward motion. lPosX starts at
		// 0, so the first frame measures from 0.
		float movedX = lPosX - transform.position.x;

		curDistForCloud -= Mathf.Max (0, movedX);
		
		if (curDistForCloud <= 0) {
			curDistForCloud = Random.Range (minDistForCloud, maxDistForCloud) * 1.3f;
			CreateCloud ();
		}

		lPosX = transform.position.x;
	}
	
	private void CreateCloud (float xPos = 2000) {
		GameObject cloud = Pooled.instantiate (myCloudPath, Vector3.zero, myCloudStack);
		cloud.transform.parent = transform;
		cloud.transform.position = new Vector3 (xPos, 0);
		cloud.transform.localPosition = new Vector3 (cloud.transform.localPosition.x, Random.Range (minCloudHeight, maxCloudHeight), -10);
		
		tk2dSprite clousprite = cloud.GetComponent<tk2dSprite> ();
		Color cloudCol = color;
		cloudCol.a *= Random.Range (1.1f, 1.3f);
		clousprite.color = cloudCol;
		
		int max = 6;
		if (myCloud == "6") max = 4;
		// Integer Random.Range excludes the maximum, so variants 1 to 5 are used, or 1 to 3 for
		// myCloud "6".
		clousprite.SetSprite ("env" + myCloud + "_cloud1" + Random.Range (1, max));
		float scale = Random.Range (minScale * 1.25f, maxScale * 1.75f);
		clousprite.scale = new Vector2 (scale * (Random.value > 0.5f ? -1 : 1), scale);
	}

	private float lPosX;
}
