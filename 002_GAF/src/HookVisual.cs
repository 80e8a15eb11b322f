/*
 * Draws a rope and hook from this object to a target. HookTo activates it and tweens lerpPercent
 * from 0 to 1 over 0.15 s. Meanwhile a late-phase update places the hook along the line, turns
 * both pieces toward it and stretches the rope. Stop cancels both and hides the object.
 */
using UnityEngine;
using DG.Tweening;
public class HookVisual : MonoBehaviour {
	Transform toHook;
	Transform hook;
	Puppet pup;
	float lerpPercent;
	Transform parent;
	Transform rope;
	float startingWidth;
	Vector3 hookModif;

	void Awake()
	{
		hook=transform.FindChild("hook");
		rope=transform.FindChild("rope");
		parent=transform.parent;
		pup=GetComponentInParent<Puppet>();
		// The rope's unscaled world width, used to turn the hook distance into an x scale.
		startingWidth=rope.GetComponent<Renderer>().bounds.extents.x*2;
	}

	public void HookTo(Transform target,bool onGround=false)
	{
		gameObject.SetActive(true);
		toHook=target;
		if (onGround) hookModif=new Vector3(0,70,0);
		hook.localPosition=Vector3.zero;
		lerpPercent=0;
		pup.Tween("hookVisual",DOTween.To(()=>lerpPercent,x=>lerpPercent=x,1,.15f).SetEase(Ease.Linear));
		update();
		pup.SetUpdate(update,"updateTheHook",UpdatePhase.late,-100000002);
	}

	public void update()
	{
		Vector3 posOfStart=transform.position;
		

		Vector3 worldPosHook=Vector2.Lerp((Vector2)posOfStart,(Vector2)toHook.position,lerpPercent); 
		
		worldPosHook.z=-50;
		hook.position=worldPosHook;
		
		Vector3 posOfEnd=worldPosHook-posOfStart;
		Debug.DrawLine(worldPosHook,posOfStart,Color.red);

		posOfEnd.z=0; 
		float angle = Mathf.Atan2 ( posOfEnd.normalized.y, posOfEnd.normalized.x ) * Mathf.Rad2Deg;
		
		rope.rotation=hook.rotation=Quaternion.AngleAxis(angle, Vector3.forward);
		
		// With a 100-unit rope and the hook 300 units away, the x scale becomes 3, so the rope
		// spans the gap.
		rope.localScale= new Vector3(posOfEnd.magnitude/startingWidth,1,1);
	}

	public void Stop()
	{
		pup.CancelTween("hookVisual");
		pup.SetUpdate(null,"updateTheHook",UpdatePhase.early,0);
		gameObject.SetActive(false);
	}

}
