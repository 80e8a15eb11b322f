using UnityEngine;

public class LoadAudioController : MonoBehaviour {

	public static bool loaded;

	/// <summary>
	/// Only the first instance spawns the shared AudioController; this object is always destroyed,
	/// so the loaded flag is what guards against duplicates.
	/// </summary>
	void Awake(){
		if(stubbing){ // hack for pc fallback
			isDestroyed = true;
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		if(!loaded){ // if is the first instance
			loaded = true;
			Instantiate(Resources.Load("AudioController")); // create the audio controller
			Destroy(gameObject); // destroy itself
		}
		else{ // if it isnt the first instance
			isDestroyed = true;
			Destroy(gameObject); // just destroy
		}
	}

	static ResourceRequest req;

	public static bool stubbing;
	
	bool isDestroyed;
}
