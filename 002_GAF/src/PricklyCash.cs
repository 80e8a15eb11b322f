/*
 * Moves a spinning cash bag, tagged "cashbag" for collisions, that drifts left as it falls. Past x
 * -600 it reports PricklyNotCaught and pools itself, unless dieForNothing or GetDestroyed pools it
 * first.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class PricklyCash : BasicSimpleEntity
{
    private float vR;
    
    public override void update()
	{
        base.update();

        vY -= 0.15f;
        if (vY < 0) {
            // Damping only while falling caps the fall: v = 0.95 × (v − 0.15) settles at −2.85.
            vY *= 0.95f;
        }

        transform.Rotate(new Vector3(0f,0f,vR));

        if (x < -600f) {
            MissionMaster2.Call("PricklyNotCaught");
            pup.Pool();
        }
	}

    public override void OnInstantiate()
    {
        base.OnInstantiate();

        vX = -20f;
        vY = 8f;
        vR = UnityEngine.Random.Range(-1, -3);
        
		colIdentity = "cashbag";
    }


    public void dieForNothing()
    {
        Puppet.instantiate("MainCharEffects/ExplosionSmall", transform.position + new Vector3(0f, 0f, -30f), null).GetComponent<Explosion>().init2();
        GetDestroyed();
    }

    public void GetDestroyed() {
        pup.Pool();
    }

}
