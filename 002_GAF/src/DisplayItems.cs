/*
 * Lays out a row of portrait sprites, the first full size and the rest small. UpdateMe fills
 * sprites from allItems, then from kod with KO variants, and hides the rest. Each sprite is
 * shifted so its edge meets the previous one, so the row grows right, or left when isAllies is
 * set. ShowLastBoss shows the single entry 5.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayItems : MonoBehaviour {
	public tk2dSprite[] sprites;
	public bool isAllies;

	public void UpdateMe (List<int> allItems, List<int> kod = null) {
		int i = -1;

		float posNow = 0;
		while (++i < sprites.Length) {
			bool first = i == 0;
				tk2dSprite s = sprites[i];

				// Slots past allItems take KO entries from kod in order, at index i minus
				// allItems.Count.
				if (i >= allItems.Count) {
					if (kod != null) {
						int kodi = i - allItems.Count;
						if (kodi < kod.Count) {
							string str = getStringFrom (kod[kodi]);
							s.SetSprite (str + "_small_KO");
							sprites [i].GetComponent<Renderer> ().enabled = true;
							// KO sprites align their left edge with posNow and advance it to their
							// right edge.
							s.transform.Translate (posNow - s.GetComponent<Renderer> ().bounds.min.x, 0, 0);
							posNow = s.GetComponent<Renderer> ().bounds.max.x;
							continue;
						}
					}
						sprites [i].GetComponent<Renderer> ().enabled = false;
				} else {
						string str = getStringFrom (allItems [i]);
						s.SetSprite (str + (first ? "" : "_small"));
						sprites [i].GetComponent<Renderer> ().enabled = true;
						if (!first) {
							if (isAllies) {
								s.transform.Translate (posNow - s.GetComponent<Renderer> ().bounds.max.x, 0, 0);
							} else {
								s.transform.Translate (posNow - s.GetComponent<Renderer> ().bounds.min.x, 0, 0);
							}
						}
						if (isAllies) {
							posNow = s.GetComponent<Renderer> ().bounds.min.x;
						} else {
							posNow = s.GetComponent<Renderer> ().bounds.max.x;
						}
				}
		}
	}

	string getStringFrom (int item) {
		if (isAllies) {
			switch (item) {
			case 0: return "ui_hud_lifebar_burrito";
			case 1: return "ui_hud_lifebar_pineapple";
			case 2: return "ui_hud_lifebar_pollo";
			}
		} else {
			switch (item) {
			case 0: return "ui_hud_lifebar_announcer";
			case 1: return "ui_hud_lifebar_bernerds";
			case 3: return "ui_hud_lifebar_wizard";
			case 2: return "ui_hud_lifebar_bunny";
			case 4: return "ui_hud_lifebar_robot";
			case 5: return "ui_hud_lifebar_bunny";
			}
		}
		// Ids with no case return an empty sprite name.
		return "";
	}

	public void ShowLastBoss () {
		UpdateMe (new List<int> { 5 });
	}
}
