/*
 * Spawns speed lines beyond the camera's right edge while the character's speed exceeds 90% of
 * minSpdForShake, more often the faster it goes. A noGravity message turns it and its Puppet off.
 */
using UnityEngine;

public class SpeedLinesGen : Base {

	float genFrequency;
	bool generatingLines;

	void Start()
	{
		pup.Listen("noGravity",OnNoGrav);
	}

	void OnNoGrav(){
		pup.enabled=false;
		enabled=false;
	}

	void Update()
	{
		// 50 above the threshold gives 0.5, so genFrequency is 13.5 and the next batch comes after
		// 13 waits at time scale 1. The interval bottoms out at 1.
		float speedPercent=(MainChar.instance.generalSpeed-MainChar.instance.minSpdForShake*.9f)/100;

		if (speedPercent>0)
		{
			genFrequency=26-Mathf.Min(speedPercent*25f,25);
			if (!generatingLines){
				generatingLines=true;
				pup.WaitToDo(needASpdLine,(int)(genFrequency/MainChar.instance.time.timeScale),"SpdGeneration");
			}
		}
		// At exactly 0 neither branch runs, so the current state is kept.
		if (speedPercent<0)
		{
			generatingLines=false;
			pup.CancelWaitToDo("SpdGeneration");
		}
	}

	void needASpdLine()
	{
		// Each tick makes one line, plus a second one half the time.
		if (UnityEngine.Random.value<.5f)		createASpdLine();

		createASpdLine();
		
		pup.WaitToDo(needASpdLine,(int)(genFrequency/MainChar.instance.time.timeScale),"SpdGeneration");
	}

	void createASpdLine()
	{
		Transform tSpeed=Puppet.instantiate("MainCharEffects/SpeedLineFX",Cameraman.inst.cam.ViewportToWorldPoint(new Vector3(1,UnityEngine.Random.value,1))).GetComponent<Transform>();
		tSpeed.transform.position=new Vector3(tSpeed.transform.position.x+UnityEngine.Random.Range(25,550),tSpeed.transform.position.y,tSpeed.transform.position.z);
		tSpeed.parent=trans;
	}
}
