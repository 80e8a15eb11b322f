/*
 * Animates a burst of child particles. Awake collects the BaseParticle children and hands them the
 * shared Puppet; an explode overload places the effect, and explode2 gives each particle an
 * outward velocity and a spin. Per-frame and fixed-step callbacks then drive every particle. Once
 * normalExplosionTime has elapsed and every particle reports isOut, the effect is destroyed or
 * returned to the pool. The gameplay variant also scrolls the effect left with the level speed.
 */
using System;
using UnityEngine;

public class NormalParticleExplosion : MonoBehaviour {

    private BaseParticle[] parts;
    public float rotationSpeed = 7;
    public float explosionStrengthMin;
    public float explosionStrengthMax;
    public float explosionXForce;
    public float explosionYForce;
    public float randomFactor;
    public int normalExplosionTime = 90;
    /// <summary>
    /// When true, cleanup destroys the particles and the effect; otherwise the effect is pooled for
    /// reuse.
    /// </summary>
    public bool deleteMe = false;
    protected Puppet pup;

    /// <summary>
    /// Set once normalExplosionTime elapses; until then no particle counts as finished.
    /// </summary>
    private bool beginClear = false;
    public bool onDoor = false;
    public bool isGameplay = true;

    public NormalParticleExplosion(){
    }

    /// <summary>
    /// Each particle's Awake is called explicitly before it is given the effect's Puppet.
    /// </summary>
    public void Awake(){
        pup = GetComponent<Puppet>();
        parts = GetComponentsInChildren<BaseParticle>();
        int k = parts.Length;
        while (k-- > 0) {
            parts[k].Awake();
            parts[k].pup = pup;
        }
    }

    public void explode(Transform trans, Vector3 diff) {
        // Takes the target's parent and local position, offset by diff.
        transform.parent = trans.parent;
        transform.localPosition = trans.localPosition + diff;
        explode2();
    }

    public void explode(Vector3 pos) {
        transform.position = pos;
        explode2();
    }
    protected virtual void explode2() {
        transform.localScale = new Vector3(1, 1, 1);
        Vector3 pos = transform.position;
        int i = parts.Length;
        BaseParticle p;
        while (i-- > 0) {
            p = parts[i];
            p.begin();
            // Direction from the effect centre to the particle, jittered by up to randomFactor on
            // x and y and biased by the force vector; it is then normalised and scaled by a random
            // strength, and the force is added once more.
            Vector3 diff = p.transform.position - pos;
            diff.x += UnityEngine.Random.Range(-randomFactor, randomFactor);
            diff.y += UnityEngine.Random.Range(-randomFactor, randomFactor);
            diff += new Vector3(explosionXForce, explosionYForce);
            diff.Normalize();

            Vector3 posDiff = p.transform.localPosition;
            posDiff.Normalize();
            // Spin comes from the particle's normalised local position. At (1, 0) with
            // rotationSpeed 7, the integer Random.Range gives -3 to 2, so vR falls between -5 and
            // -2.5.
            p.vR = ((posDiff.x + posDiff.y) * -rotationSpeed + UnityEngine.Random.Range(-3, 3))*0.5f;
            diff *= UnityEngine.Random.Range(explosionStrengthMin, explosionStrengthMax);
            p.vX = diff.x + explosionXForce;
            p.vY = diff.y + explosionYForce;
        }
        // Gameplay uses the time-driven callbacks; the NoTime ones call the particles' unscaled
        // variants.
        if (isGameplay) {
            pup.SetUpdate(update, "update");
            pup.SetUpdate(fixUpdate, "fixupdate", UpdatePhase.FIXED);
        } else {
            pup.SetUpdate(updateNoTime, "update");
            pup.SetUpdate(fixUpdateNoTime, "fixupdate", UpdatePhase.FIXED);
        }
        beginClear = false;
        // beginClear is reset before scheduling, so a reused pooled effect starts its count
        // afresh.
        pup.WaitToDo(delegate { beginClear = true; }, normalExplosionTime, null, UpdatePhase.FIXED);
    }

    private void  fixUpdateNoTime() {
        int i = parts.Length;
        int partsToBeLeft = i;
        while (i-- > 0) {
            parts[i].fixUpdateNoTime();
        }
    }
    private void updateNoTime() {
        int i = parts.Length;
        int partsToBeLeft = i;
        while (i-- > 0) {
            parts[i].updateNoTime();
            if (beginClear && parts[i].isOut) {
                partsToBeLeft--;
            }
        }
        if (partsToBeLeft == 0) {
            if(deleteMe){
                int len = parts.Length;
                while (len-- > 0) {
                    Destroy(parts[len].gameObject);
                }
                Destroy(gameObject);
            } else {
                pup.Pool();
            }
        }
    }

    public virtual void fixUpdate() {
        int i = parts.Length;
        int partsToBeLeft = i;
        while (i-- > 0) {
            parts[i].fixUpdate();
        }
    }

    /// <summary>
    /// Counts the particles still in play. With no child particles the count starts at zero, so
    /// cleanup happens on the first frame. The final Translate moves the effect left by
    /// generalSpeed times timeTimeScale, keeping it in step with the scrolling level.
    /// </summary>
    public virtual void update() {
        int i = parts.Length;
        int partsToBeLeft = i;
        while(i-- > 0){
            parts[i].update();
            if(beginClear && parts[i].isOut){
                partsToBeLeft--;
            }
        }
        if(partsToBeLeft == 0){
            if (deleteMe) {
                int len = parts.Length;
                while (len-- > 0) {
                    Destroy(parts[len].gameObject);
                }
                Destroy(gameObject);
            } else {
                pup.Pool();
            }
        }
        transform.Translate(-GameHelper.instance.generalSpeed * GameHelper.timeTimeScale, 0, 0);
    }
    
    public virtual void updateNoSpeed() {
        int i = parts.Length;
        int partsToBeLeft = i;
        while (i-- > 0) {
            parts[i].update();
            if (beginClear && parts[i].isOut) {
                partsToBeLeft--;
            }
        }
        if (partsToBeLeft == 0) {
            if (deleteMe) {
                int len = parts.Length;
                while (len-- > 0) {
                    Destroy(parts[len].gameObject);
                }
                Destroy(gameObject);
            }else{
                pup.Pool();
            }
        }
    }
    /// <summary>
    /// Swaps the update callback for updateNoSpeed, so the effect stops scrolling while its
    /// particles finish.
    /// </summary>
    internal void floatInSpace() {
        pup.SetUpdate(updateNoSpeed, "update");
    }
}
