/*
 * A particle effect that pools itself past x -1000, or, when a Puppet is present, once its first
 * particle system has died. PoolMe pools the object and clears each system. allColliders is a
 * shared registry of transforms.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnityParticleExplosion : UnityParticleController
{
	private Puppet pup;
	public static List<Transform> allColliders = new List<Transform>();
	

	protected override void Awake ()
	{
		pup=GetComponent<Puppet>();
		
		base.Awake ();

	}

	virtual protected void Update()
	{
		if (myTrans.position.x < -1000 || (pup && !parts[0].IsAlive()))
		{
			PoolMe();
		}
	}

	protected void PoolMe()
	{
		// Any exception while pooling or clearing is caught and only logged.
		try {
		pup.Pool();
		for (int i=0,j=parts.Length;i<j;i++)
		{
			var p=parts[i];
			p.Clear();
		}
		}
		catch(Exception){
			Debug.Log("caught");
		}
	}

}
