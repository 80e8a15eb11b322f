using UnityEngine;

/// <summary>
/// A particle explosion that can be made of feathers; a subclass sets isFeather when it explodes.
/// </summary>
public class FeatherParticleExplosion : NormalParticleExplosion
{
    public bool isFeather;
}
