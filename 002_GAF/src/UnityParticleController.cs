/*
 * Keeps the child particle systems in step with the object's life cycle. OnInstantiate restarts
 * them from time zero and assigns the shared explosion colliders as collision planes. OnDisable
 * pauses them and records whether they were playing, and OnEnable resumes them only if so.
 * overridePlay and overrideStop set the recorded playing state directly, and OnDisable uses that
 * state once overridePlay has run.
 */
using UnityEngine;

public class UnityParticleController : MonoBehaviour 
{
	protected ParticleSystem[] parts;
	bool particlesWerePlaying = false;
	
	protected Transform myTrans;
	
	bool overrideMe = false;
	bool isPlaying;
	
	protected virtual void Awake() 
	{	
		myTrans = transform;
		
		parts = GetComponentsInChildren<ParticleSystem>();
	}
	
	void OnInstantiate() 
	{
		particlesWerePlaying = true;
		
		for(int i = parts.Length; i --> 0;)
		{
			ParticleSystem part = parts[i];
			part.time = 0;
			part.Play();
			
			for(int j = UnityParticleExplosion.allColliders.Count; j --> 0;)
			{
				// Plane slot j receives collider j, so the slot count grows with the shared list.
				part.collision.SetPlane(j, UnityParticleExplosion.allColliders[j]);
			}
		}
	}
	
	void OnDisable()
	{
		for(int i = parts.Length; i --> 0; )
		{
			ParticleSystem part = parts[i];
			
			if(overrideMe)
			{
				particlesWerePlaying = isPlaying;
			}
			else
			{
				// The flag is overwritten on each pass, so the last system visited (index 0)
				// decides it.
				particlesWerePlaying = part.isPlaying;
			}
			
			part.Pause();
		}
	}
	
	void OnEnable()
	{
		for(int i = parts.Length; i --> 0; )
		{
			ParticleSystem part = parts[i];
			
			if(particlesWerePlaying) { part.Play(); }
		}
	}
	
	internal void overrideStop ()
	{
		for(int i = parts.Length; i --> 0; )
		{
			ParticleSystem part = parts[i];
			
			part.Stop();
			isPlaying = false;
		}
	}
	
	internal void overridePlay ()
	{
		for(int i = parts.Length; i --> 0; )
		{
			ParticleSystem part = parts[i];
			
			overrideMe = true;
			isPlaying = true;
			part.Play();
		}
	}
}
