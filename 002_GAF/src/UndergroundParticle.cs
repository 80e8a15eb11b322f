/*
 * A particle whose speeds decay on each update; it counts as out once its x drops below -1200.
 */
using UnityEngine;


public class UndergroundParticle : BaseParticle
{
	public override void Awake ()
	{
		base.Awake ();
	}

	public override void begin ()
	{
		enabled = true;
		base.begin ();
	}
	
	public override void update ()
	{
		base.update ();
		vX *= 0.92f;
		vY *= 0.83f;
		vR *= 0.83f;
	}

	public override bool isOut {
		get {
			return trans.position.x < -1200;
		}
	}
	
	public override void fixUpdate ()
	{
		// With frictX 0.9 and timeScale 1, vX loses 10% per fixed update.
		vX -= vX * (1.0f - frictX) * pup.time.timeScale;
	}
}
