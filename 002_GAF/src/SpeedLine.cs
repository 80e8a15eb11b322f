/*
 * A speed-line streak that spawns with a random scale, alpha and fade rate. Each frame it moves
 * left at 80% of the character's speed, shrinking and fading by the time scale. It pools itself
 * when its y scale reaches zero, after about 44 to 67 frames at time scale 1.
 */
using UnityEngine;

public class SpeedLine : Base {

	float randOpaciDown;
	void OnInstantiate()
	{
		float randX=UnityEngine.Random.Range(.66f,1f);
		float randY=UnityEngine.Random.Range(.66f,1f);
		trans.localScale=new Vector3(randX,randY,1);

		float randO=UnityEngine.Random.Range(.725f,1f);
		spr.color=new Color(1,1,1,randO);
		randOpaciDown=UnityEngine.Random.Range(.01f,.275f);
	}

	void Update()
	{
		trans.Translate(new Vector3(-MainChar.instance.generalSpeed*.8f*MainChar.instance.time.timeScale,0,0));
		trans.localScale=new Vector3(trans.localScale.x-.01f*MainChar.instance.time.timeScale,trans.localScale.y-.015f*MainChar.instance.time.timeScale,1);
		spr.color=new Color(1,1,1,spr.color.a-randOpaciDown*MainChar.instance.time.timeScale);
		if (trans.localScale.y<=0){
			pup.Pool();
		}
	}


}
