using UnityEngine;

/// <summary>
/// A buddy spawned beside the main character (the burrito). It waits where it was spawned until it is
/// launched, then trails what it follows: beyond dist, a spring of strength followForce pulls it in, and
/// followFrict is the share of its speed kept each frame.
/// </summary>
public class Fairy : Base
{
    public float vX;
    public float vY;
    public float followFrict;
    public float followForce;
    public float dist;
    public Transform toFollow;
    /// <summary>
    /// Set by OnLaunch: the first follow step then takes the character's speed, so the buddy is flung
    /// along with it. A buddy that is not flung from the ring clears it after its launch.
    /// </summary>
    public bool launched;

    protected virtual void OnInstantiate()
    {
        toFollow = MainChar.instance.transform;
        vX = 0;
        vY = 0;
        launched = false;
        // Buddies spawned at the ring leave with the character when the slingshot is released.
        pup.Listen("LaunchBegin", OnLaunch);
    }

    protected virtual void OnLaunch()
    {
        launched = true;
        followFrict = 0.8f;
        followForce = 0.04f;
        dist = 120;
        pup.SetUpdate(FollowBurrito, "mainUpdate");
    }

    protected virtual void FollowBurrito()
    {
        if (launched)
        {
            vX = MainChar.instance.vX;
            vY = MainChar.instance.vY;
            launched = false;
        }

        Vector2 dif = toFollow.position - transform.position;
        float length = dif.magnitude;
        if (length > dist)
        {
            // The pull grows with the stretch past dist, along the line to the followed point.
            dif *= (length - dist) / length * followForce;
            vX += dif.x;
            vY += dif.y;
        }
        vX *= followFrict;
        vY *= followFrict;

        transform.Translate(vX, vY, 0);
    }
}
