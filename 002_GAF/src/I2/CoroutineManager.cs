/*
 * Runs coroutines for code that has no MonoBehaviour of its own, using one hidden host object that
 * is created on the first Start and kept across scene loads while playing.
 */
using UnityEngine;
using System.Collections;

namespace I2 
{
	public class CoroutineManager : MonoBehaviour
	{
		private static CoroutineManager mInstance;

		public static Coroutine Start (System.Collections.IEnumerator coroutine)
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("_Coroutiner");
				go.hideFlags |= HideFlags.HideAndDontSave;
				mInstance = go.AddComponent<CoroutineManager>();
				if (Application.isPlaying) UnityEngine.Object.DontDestroyOnLoad(go);
			}
			return mInstance.StartCoroutine(coroutine);
		}
	}
}
