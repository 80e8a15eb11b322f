/*
 * A BaseParticle that bounces off every Transform in UnityParticleExplosion.allColliders. Each
 * collider acts as a line through its position with normal col.up, pushed out by size. Colliders
 * at x of -1000 or less are skipped. Particles add themselves to allParticles while enabled and
 * leave it when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicalParticle : BaseParticle
{
    public static List<PhysicalParticle> allParticles = new List<PhysicalParticle>();

    public float size = 25;

    public override void update()
    {
        if (!enabled)
            return;
        base.update();
        int i = UnityParticleExplosion.allColliders.Count;
        // When fY is zero the collider loop is skipped entirely.
        if (fY == 0)
            return;
        while (i-- > 0)
        {
            Transform col = UnityParticleExplosion.allColliders[i];
            if (col.position.x > -1000)
            {
                Vector2 dir = ((Vector2)(trans.position - col.up * size - col.position)).normalized;
                Vector2 dir2 = new Vector2(col.up.x, col.up.y).normalized;
                // A negative dot product means the particle has passed the collider's surface
                // along its normal.
                if (Vector2.Dot(dir, dir2) < 0)
                    HitCollider(dir2, col.position);
            }
        }
    }

    /// <summary>
    /// Reflects the velocity and keeps 75% of it. The position is snapped onto the surface along
    /// the normal's axis: for up = (0, 1), x stays the same and y becomes col.y + size. Only
    /// particles moving right take the reflected velocity, with new spin and a leftward push.
    /// Others just lose speed and half their spin.
    /// </summary>
    protected virtual void HitCollider(Vector2 up, Vector3 col)
    {
        Vector2 newVel = new Vector2(vX, vY);
        newVel = Vector2.Reflect(newVel, up) * 0.75f;
        trans.position = new Vector3(Mathf.Lerp(col.x + up.x * size, trans.position.x, Mathf.Abs(up.y)),
            Mathf.Lerp(col.y + up.y * size, trans.position.y, Mathf.Abs(up.x)), trans.position.z);
        if (vX > 0)
        {
            vR = Random.Range(11f, 17f);
            vX = newVel.x;
            vY = newVel.y;
            vX -= 3;
            vX *= 0.96f;
        }
        else
        {
            vX *= 0.95f;
            vR *= 0.5f;
        }

    }

    public override void Awake()
    {
        base.Awake();
        frictX = 0.99f;
    }

    public override void begin()
    {
        enabled = true;
        base.begin();
    }

    void OnEnable()
    {
        allParticles.Add(this);
    }

    void OnDisable()
    {
        allParticles.Remove(this);
    }

    public void Restart()
    {
        trans.parent = par;
    }

    public void noGrav()
    {
        vX = UnityEngine.Random.Range(-10, 60);
    }

    /// <summary>
    /// Particles are out once they pass x = -1200 to the left.
    /// </summary>
    public override bool isOut
    {
        get
        {
            return trans.position.x < -1200;
        }
    }
}
