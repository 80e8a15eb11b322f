/*
 * Keeps this transform in the shared UnityParticleExplosion.allColliders list only while it is
 * enabled.
 */
using UnityEngine;

public class RegisterMeToParticleColliders : MonoBehaviour
{
	void OnEnable () {
		UnityParticleExplosion.allColliders.Add(transform);
	}

	void OnDisable () {
		UnityParticleExplosion.allColliders.Remove(transform);
	}
}
