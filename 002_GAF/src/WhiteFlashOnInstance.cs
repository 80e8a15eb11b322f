/*
 * On instantiation, spawns an explosion offset by (0, 100, -250). It shows the WhiteFlash2 page
 * only if the object lies strictly inside the camera viewport.
 */
using UnityEngine;

public class WhiteFlashOnInstance : MonoBehaviour 
{
	void Awake()
	{
	}
	
	void OnInstantiate()
	{
		Puppet.instantiate("enemies/99_misc/BigSmackExplosion", transform.position + new Vector3(0,100,-250), null);
		Vector3 viewPoint = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
		
		// Viewport coordinates run from 0 to 1 on screen, so points on the edges are excluded too.
		if(viewPoint.x > 0 && viewPoint.x < 1 && viewPoint.y > 0 && viewPoint.y < 1)
		{
			UI.GetPage("WhiteFlash2", true).Show(false, true);
		}
	}
}
