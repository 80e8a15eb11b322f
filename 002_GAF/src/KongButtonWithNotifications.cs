/*
 * When enabled, shows the child "notifications" sprite for the Kongregate notification count,
 * capped at 9 so sprite names stop at "notification_9", and hides its renderer when there are
 * none.
 */
using UnityEngine;

public class KongButtonWithNotifications : MonoBehaviour
{
	void OnEnable() {
		int notifs = KongregateGameObject.kongregate.Services.GetNotificationCount ();
		tk2dSprite sprt = transform.FindChild("notifications").GetComponent<tk2dSprite>();
		if (notifs > 0) {
	        sprt.GetComponent<Renderer>().enabled = true;
	        notifs = UnityEngine.Mathf.Min(notifs, 9);
	        sprt.SetSprite("notification_" + notifs);
	    } else {
	        sprt.GetComponent<Renderer>().enabled = false;
	    }
	}
}
