/*
 * Splits a total into pucks worth valPerPuck each and spreads val across them: lower pucks full,
 * the current one partial, higher ones emptied. populate, called from Awake, resizes the pucks
 * array by destroying or instantiating prefabs, with the last numSpecialPucks taken from the
 * second prefab. It then lays the pucks out vertically or horizontally. setValSpecial passes an
 * instant flag to the pucks' full hooks, and locked freezes val.
 */
using UnityEngine;
using DG.Tweening;

public class PucksCollection : MonoBehaviour {
	public float total;
	private float _val;
	public float valPerPuck;
	[System.NonSerialized]
	public int numPucks;
	public GameObject puckPrefab;
	public GameObject puckPrefab2;
	public Puck[] pucks;
	public string align = "centeredVerticalUpDown";
	public float padding = 0.15f;
	private int lastLastPuck;
	private bool special;
	public bool locked;
	public float numSpecialPucks;
	public Transform highest;
	public Transform lowest;

	void Awake(){
		populate();
		Transform whiteFlashTransform = transform.FindChild("whiteFlashMe");
		if (whiteFlashTransform) {
			whiteFlashTransform.GetComponent<Renderer>().enabled = false;
		}
	}
	public void populate() {
		// Needs total to be a whole multiple of valPerPuck; otherwise the array is left as it is.
		if (total / valPerPuck % 1 > 0) {
			Debug.LogWarning("total must be dividable by number value per puck");
		} else {
			var saveNum = numPucks;
			numPucks = (int)(total / valPerPuck);
			if (saveNum != numPucks) {
				Puck[] clones = (Puck[])pucks.Clone();
				pucks = new Puck[numPucks];
				int i;
				// Shrinking destroys pucks from the end down to numPucks. The loop leaves i at
				// numPucks-1, so i++ restores it before the survivors are copied.
				if (numPucks < saveNum) {
					i = clones.Length;
					while (i-- > numPucks) {
						clones[i].destroy();
					}
					i++;
					while (i-- > 0) {
						pucks[i] = clones[i];
					}
				} else if (numPucks > saveNum) {
					int _numPucks = numPucks;
					i = saveNum - 1;
					clones.CopyTo(pucks, 0);
					while (++i < _numPucks) {
						GameObject go;
						// With 5 pucks and 2 special ones, indices 3 and 4 use puckPrefab2.
						if (i >= _numPucks - numSpecialPucks) {
							go = (GameObject)Instantiate(puckPrefab2);
						} else {
							go = (GameObject)Instantiate(puckPrefab);
						}
						var puck = go.GetComponent<Puck>();
						pucks[i] = puck;
						puck.total = valPerPuck;
						puck.init();
					}
				}
				if (numPucks > 0) {
					if (align == "centeredVerticalUpDown") {
						i = pucks.Length;
						float puckHei =  pucks[0].GetComponent<Renderer>().bounds.extents.y * 2 + padding;
						// Pucks fill the span from lowest to highest evenly, with the last index
						// at the top and index 0 at the bottom; the top puck hides its line.
						float tickerPuckHeight = (highest.localPosition.y - lowest.localPosition.y ) / numPucks;
						var y = highest.localPosition.y;
						while (i-- > 0) {
							pucks[i].gameObject.transform.parent = gameObject.transform;
							pucks[i].gameObject.transform.localPosition = new Vector3(highest.localPosition.x, y, highest.localPosition.z);
							pucks[i].height = tickerPuckHeight;
							pucks[i].showLine = i!=pucks.Length-1;
							y -= tickerPuckHeight;
						}

					}else if (align == "centeredHorizontal") {
						i = pucks.Length;
						float puckWid = pucks[0].GetComponent<Renderer>().bounds.extents.x * 2 + padding;
						// Centres the row on the origin, last index rightmost: 3 pucks of width 2
						// land at x 2, 0 and -2.
						float previousX = (i-1) * puckWid * 0.5f;
						Vector3 initPos = new Vector3();
						while (i-- > 0) {
							pucks[i].gameObject.transform.parent = gameObject.transform;
							pucks[i].gameObject.transform.localPosition = new Vector3(initPos.x + previousX, initPos.y, initPos.z);
							previousX -= puckWid;
						}
					}
				}
			}
		}
	}

	public void setValSpecial(float val) {
		special = true;
		this.val = val;
		special = false;
	}

	public float val{ get{ return _val; } set {
			if (locked)
				return;
			value = value > total ? total : value;
			value = value < 0 ? 0 : value;
			// Take valPerPuck 10 and total 30. Value 25 gives puck 2 holding 5, with pucks 0 and 1
			// full. Value 30 gives index 3, clamped to 2, so the remainder step is skipped and all
			// three fill. Dropping from 25 to 5 sets puck 0 to 5 and empties pucks 1 and 2.
			int puck = (int)(value / valPerPuck);
			int lastPuck = puck >= pucks.Length ? pucks.Length - 1 : puck;
			var p = pucks[lastPuck];
			if (value < total) {
				p.val = value % valPerPuck;
			}
			var i = puck;
			if (puck != lastLastPuck) {//if the pucks have changed
				while (i-- > 0) {
					pucks[i].setVal(p.total, special);
				}
				if (puck<lastLastPuck) {
					i=puck;
					// The increment lets the clearing loop reach every index from puck+1 up to the
					// previous last puck.
					lastLastPuck++;
					while (++i < lastLastPuck) {
						if (pucks.Length > i)
							pucks[i].val = 0;
					}
				}
			}
			lastLastPuck = puck >= pucks.Length ? pucks.Length - 1 : puck;
			_val = value;
		}
	}

	/// <summary>
	/// This is designed specially for the extra awesome gameStat
	/// </summary>
	internal void AwesomeFeedback() {
		// Needs a whiteFlashMe child. The flash is set opaque white, fades out over 0.25 seconds
		// and then has its renderer hidden again, as Awake leaves it.
		transform.DOPunchPosition( new Vector3(-30f,0f,0f), 0.3f,10,1);
		var spr = transform.FindChild("whiteFlashMe").GetComponent<tk2dSprite>();
		spr.GetComponent<Renderer>().enabled = true;
		spr.color =  new Color(1,1,1,1);
		spr.DOSpriteColor(new Color(1,1,1,0), 0.25f).OnComplete(()=>spr.GetComponent<Renderer>().enabled = false);
	}
}
