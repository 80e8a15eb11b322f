/*
 * Shows the stored best distance and makes this object bob around a point 50 units above the
 * camera. After the "beginDebrief" event it also climbs upward. ShowRecord writes the same text
 * into both text meshes, and ShowNewRecord also reveals the new-record object and hides the first
 * text mesh.
 */
using UnityEngine;

public class HiDistance : MonoBehaviour {
	float floatDiff;
	float phase;
	bool newRecording;
	public GameObject newRecordgo;
	public tk2dTextMesh distance;
	public tk2dTextMesh distance2;

	// Use this for initialization
	void Awake () {
		newRecordgo.SetActive(false);
		GameMaster.caller.Listen("beginDebrief", OnNewRecord);
		phase = 1;
	}
	
	void OnNewRecord() {
		newRecording = true;
	}

	public void ShowNewRecord() {
		newRecordgo.SetActive(true);
		distance.gameObject.SetActive(false);
		ShowRecord();
	}
	public void ShowRecord() {
		tk2dTextMesh tm;
		string str;
		if(GameHelper.instance.riftLevel > 0){
			tm = distance2;
			// The best distance is scaled by 0.01 and truncated, so 12345.6 becomes 123, before
			// the localized unit term is appended.
			str = UI.spacify((int)(SaveObject.Get<Progress>().bestDistanceRift * .01f)) + I2.Loc.LocalizationManager.GetTermTranslation("debrief distance mesure");
			distance.text = str;
			tm.text = str;
		} else {
			tm = distance2;
			str = UI.spacify((int)(SaveObject.Get<Progress>().bestDistance * .01f)) + I2.Loc.LocalizationManager.GetTermTranslation("debrief distance mesure");
			distance.text = str;
			tm.text = str;
		}
	}

	int vY;
	void Update() {
		try {
			if(newRecording) {
				if(transform.position.y < 10000) {
					// The step grows by 2 every frame (2, 4, 6 and so on), so the rise speeds up
					// until y reaches 10000.
					vY += 2;
					transform.Translate(0,vY,0);
				}
			}
			// The offset stays within -50 to 50; at 0.08 per frame a full cycle takes about 79
			// frames.
			floatDiff = Mathf.Sin(phase) * 50f; // A * Sin(2 * pi * Frequency * Time) + value
			phase = phase + 0.08f;
			
			Vector3 tp = transform.position;
			// Each frame closes 15% of the remaining vertical gap to the target.
			tp.y = Mathf.Lerp(tp.y, Cameraman.inst.transform.position.y + 50 + floatDiff, .15f);
			transform.position = tp;
		} catch {
			// Any exception, for example a null Cameraman.inst, turns this component off so Update
			// stops running.
			enabled = false;
		}
	}
}
