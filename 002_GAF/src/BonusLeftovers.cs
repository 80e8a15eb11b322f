using System;
using UnityEngine;

/// <summary>
/// Pooled debris piece that flies off with the game speed and the character's vertical speed, falls
/// under a fixed per-frame gravity, bounces off the shared explosion colliders and returns to its
/// pool once far left.
/// </summary>
public class BonusLeftovers : BasicSimpleEntity
{
    private Vector3 initPos;
    private Transform tr;
    float vR;

    protected override void Awake()
    {
        base.Awake();
        tr = GetComponentInChildren<Renderer>().transform;
        initPos = tr.localPosition;
    }

    public override void OnInstantiate()
    {
        base.OnInstantiate();

        if (tr == null)
        {
            // Runs Awake itself if the pool instantiates the entity before Unity has called Awake.
            Awake();
        }

        tr.localPosition = initPos;
        vR = UnityEngine.Random.Range(2, 3);
        vX = GameHelper.instance.generalSpeed + 7;
        vY = MainChar.instance.vY + 3f;
    }

    public override void update()
    {
        tr.Rotate(0, 0, vR);

        tr.Translate(vX, vY, 0, null);
        vX *= 0.99f;
        // Per-frame gravity of 1.33 with 1% horizontal drag; no time scaling is applied.
        vY -= 1.33f;

        if (tr.position.x < -1200)
        {
            pup.Pool();
        }


        int i = UnityParticleExplosion.allColliders.Count;
        while (i-- > 0)
        {
            Transform tr = UnityParticleExplosion.allColliders[i];

            if (tr.gameObject.activeSelf)
            {
                Vector2 p1 = (this.tr.position - tr.position).normalized;

                Vector2 up = new Vector2(tr.up.x, tr.up.y).normalized;

                float dot = Vector2.Dot(p1, up);

                // A negative dot means the piece lies on the side opposite the collider's up
                // direction; distance to the collider is not checked.
                if (dot < 0)
                {
                    HitCollider(up);
                }
            }
        }
    }

    protected virtual void HitCollider(Vector2 up)
    {
        Vector2 vT = new Vector2(vX, vY);
        // Reflects the velocity across the collider normal, halves it, then adds a 20-unit push to
        // the left; example: (10, -20) with up (0, 1) reflects to (10, 20), halves to (5, 10) and
        // ends at vX -15, vY 10.
        vT = Vector2.Reflect(vT, up)*0.5f;

        vR = UnityEngine.Random.Range(11f, 17f);

        vX = vT.x;
        vY = vT.y;
        vX -= 20;
    }
}
