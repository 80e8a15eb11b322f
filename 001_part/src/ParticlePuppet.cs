using UnityEngine;

/// <summary>
/// Sits on particle prefabs (and on the main character, which plays its own systems through it):
/// plays and stops particle systems and returns a particle object to its pool.
/// </summary>
public class ParticlePuppet : MonoBehaviour
{
    //plays this one system
    public void PlayOne(ParticleSystem ps)
    {
        ps.Play();
    }

    //stops emitting; live particles fade out
    public void Stop(ParticleSystem ps)
    {
        ps.Stop();
    }

    //back to the pool it was taken from by Puppet.instantiate
    public void Pool()
    {
        Puppet p = GetComponent<Puppet>();
        if (p != null) p.Pool();
        else gameObject.SetActive(false);
    }
}
