/*
 * Destroys the object once it scrolls past x -2000. Stage objects also broadcast stageDestroyed
 * and later unload unused assets.
 */
using UnityEngine;

public class RemoveIfTooFar : MonoBehaviour 
{
	Transform myTrans;
	public bool isStage;
	void Start ()
	{
		myTrans = transform;
	}
	
	void Update ()
	{
		if (myTrans.position.x < -2000)
		{
			DestroyImmediate(gameObject);
			if (isStage)
			{
				GameMaster.caller.Call("stageDestroyed");
				PuppetMaster.WaitToDo(()=>{Resources.UnloadUnusedAssets();},90);
			}
		}
	}
}
