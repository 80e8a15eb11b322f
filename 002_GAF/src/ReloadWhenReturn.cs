/*
 * When the app pauses, the object is deactivated and reactivated one step later.
 */
using UnityEngine;

public class ReloadWhenReturn : MonoBehaviour {
    void OnApplicationPause(bool focusStatus) {
        if (focusStatus) {
            gameObject.SetActive(false);
            PuppetMaster.WaitToDo(() => {
                gameObject.SetActive(true);
            }, 1);
        }
    }
}
