/*
 * Returns this object's Puppet to its pool when the first child MovieClip raises "critFinished".
 */
using UnityEngine;

public class PoolOnceFinished : MonoBehaviour
{
	void Awake()
	{
		GetComponentInChildren<MovieClip>().Listen("critFinished", delegate()
		{
			OnCritFinished();
		});
	}

	void OnCritFinished()
	{
		GetComponent<Puppet>().Pool();
	}
}
