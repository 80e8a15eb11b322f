/*
 * Splurt entity that scrolls left with the world each update while its own vX decays. Below 15 the
 * decay is multiplicative only; above that it loses 0.1% plus 1.5 per update, or 1 once important.
 * Becoming important also adds a one-time boost of 15.
 */
using UnityEngine;

public class EnemySplurt : BasicSimpleEntity {

	public bool isImportant;
	public bool isDoor;
	bool beginImportant;
	public override void OnInstantiate ()
	{
		beginImportant=isImportant=false;
		vX=GameHelper.instance.generalSpeed+10;
		base.OnInstantiate ();
	}

	public override void update ()
	{
		if (isImportant && !beginImportant){
			beginImportant=true;
			vX+=15;
		}
		if (vX<15){
		vX*=.9f;
		}else{
			vX*=.999f;
			vX-=isImportant?1:1.5f;
		}
		x-=GameHelper.instance.generalSpeed*GameHelper.timeTimeScale;
		if (!isDoor){
		base.update ();
		}
	}
}
