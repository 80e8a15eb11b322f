/*
 * Replaces the base pooling test: pools only past x -2000, whatever the state of the particles.
 */
using UnityEngine;

public class SplurtExplosion : UnityParticleExplosion
{
	protected override void Update()
	{
		if (myTrans.position.x < - 2000)
		{
			PoolMe();
		}
	}
}
