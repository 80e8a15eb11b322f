/*
 * Simple velocity-driven particle that an owner steps each frame: update or updateNoTime moves and
 * spins it, fixUpdate or fixUpdateNoTime applies gravity and friction, and begin restores the
 * local pose captured in Awake so it can be reused.
 */
using UnityEngine;

public class BaseParticle : MonoBehaviour
{
    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 startScale;
    protected Transform par;
    public float vY;
    public float vX;
    public float vR;
    protected Transform trans;
    private bool awaken;
    public Puppet pup;
    protected float fY = 0.6f;
    protected float frictY = 0.99f;
    protected float frictX = 0.98f;

    public virtual bool isOut
    {
        get
        {
            return trans.position.y < -1600;
        }
    }

    public virtual void Awake()
    {
        // Guard allows Awake to be called by hand before Unity does without recapturing a pose
        // that has since changed.
        if (awaken)
        {
            return;
        }
        awaken = true;
        trans = transform;
        par = trans.parent;
        startPosition = trans.localPosition;
        startRotation = trans.localRotation;
        startScale = trans.localScale;
    }

    public virtual void update()
    {
        // Scales motion to a 60 fps step; example: timeScale 1 and a 0.0333 s frame give a factor
        // of about 2, so vX 5 moves 10 units, while rotation is scaled by timeScale only.
        float frameFactor = pup.time.timeScale * Time.smoothDeltaTime / 0.016666f;
        trans.Translate(vX * frameFactor, vY * frameFactor, 0, par);
        trans.Rotate(0, 0, vR * pup.time.timeScale);
    }

    public virtual void updateNoTime()
    {
        trans.Translate(vX, vY, 0, par);
        trans.Rotate(0, 0, vR);
    }

    public virtual void begin()
    {
        trans.parent = par;
        trans.localPosition = startPosition;
        trans.localRotation = startRotation;
        trans.localScale = startScale;
        vX = 0;
        vY = 0;
        vR = 0;
    }

    public virtual void fixUpdate()
    {
        vY -= MainChar.instance.calcGravityForParticules();
        // Friction removes (1 - frict) of the speed per step; at timeScale 1, vY loses 1% and vX
        // 2%.
        vY -= vY * (1 - frictY) * pup.time.timeScale;
        vX -= vX * (1 - frictX) * pup.time.timeScale;
    }

    public virtual void fixUpdateNoTime()
    {
        // Fixed gravity of 3 per step, used when the time-scaled path is not wanted.
        vY -= 3;
        vY -= vY * (1 - frictY);
        vX -= vX * (1 - frictX);
    }
}
