/*
 * Shows the visual child when Master.caller.Echo(toEcho) returns true, rechecked on enable and on
 * every shopUpdated message.
 */
using UnityEngine;

public class ShopNotification : MonoBehaviour {
	
	GameObject visual;
	public string toEcho = "checkCanBeBought";
	void Awake() {
		visual = transform.FindChild("visual").gameObject;
		Master.caller.Listen("shopUpdated", OnEnable);
	}
	
	void OnEnable() {
		if (visual==null || Master.caller==null) return;
		visual.SetActive(Master.caller.Echo(toEcho));
	}
}
