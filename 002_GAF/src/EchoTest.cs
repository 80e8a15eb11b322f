/*
 * Opens a WebSocket and sends a greeting. Each frame it then logs any reply and answers with a
 * numbered greeting, closing the socket on the first error.
 */
using UnityEngine;
using System.Collections;

public class EchoTest : MonoBehaviour {
	public EchoTest () {
	}
	
	IEnumerator Start () {
		WebSocket w = new WebSocket (new System.Uri ("ws://pool.ntp.org"));
		yield return StartCoroutine (w.Connect ());
		w.SendString ("Hi there");
		int i = 0;
		while (true) {

			string reply = w.RecvString ();
			if (reply != null) {
				Debug.Log ("Received: " + reply);
				w.SendString ("Hi there" + i++);
			}
			if (w.error != null) {
				Debug.LogError ("Error: " + w.error);
				break;
			}
			yield return 0;
		}
		w.Close ();
	}
}
