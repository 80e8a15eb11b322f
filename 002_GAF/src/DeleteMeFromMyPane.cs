/*
 * A component whose Start and Update are both empty, so it adds no behaviour.
 */
using UnityEngine;

public class DeleteMeFromMyPane : MonoBehaviour 
{
	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
}
