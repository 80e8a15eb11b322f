/*
 * Offsets this transform by the sum of layered shake values. Each Shock claims a fresh slot in
 * shockValues driven by its own DOTween shake, while Shake drives slot 0. A registered updateShake
 * writes the sum to localPosition. When a tween ends its slot is zeroed, and once all slots are
 * zero the update is removed and the list emptied.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Shaker : MonoBehaviour
{
    private Puppet pup;
    private Sequence shakeSequence;
    private Sequence secondShakeSequence;

    private Sequence shakeSequence2;
    private Sequence secondShakeSequence2;

    private Transform tr;
    private Vector2 shakeValue;
    /// <summary>
    /// Slot 0 belongs to Shake. Shock slots are appended and not removed until all are zero, so the
    /// indices captured by tweens stay valid.
    /// </summary>
    private List<Vector2> shockValues = new List<Vector2>();

    private void Awake()
    {
        pup = GetComponentInParent<Puppet>();
        tr = transform;
    }

    /// <summary>
    /// Finished sequences are killed and dropped; unfinished ones are paused so OnEnable can resume
    /// them.
    /// </summary>
    void OnDisable()
    {
        if (shakeSequence != null)
        {
            if (shakeSequence.IsComplete())
            {
                shakeSequence.Kill();
                shakeSequence = null;
            }
            else
                shakeSequence.Pause();
        }

        if (shakeSequence2 != null)
        {
            if (shakeSequence2.IsComplete())
            {
                shakeSequence2.Kill();
                shakeSequence2 = null;
            }
            else
                shakeSequence2.Pause();
        }

        if (secondShakeSequence != null)
        {
            if (secondShakeSequence.IsComplete())
            {
                secondShakeSequence.Kill();
                secondShakeSequence = null;
            }
            else
                secondShakeSequence.Pause();
        }

        if (secondShakeSequence2 != null)
        {
            if (secondShakeSequence2.IsComplete())
            {
                secondShakeSequence2.Kill();
                secondShakeSequence2 = null;
            }
            else
                secondShakeSequence2.Pause();
        }

    }


    void OnEnable()
    {
        if (shakeSequence != null)
            shakeSequence.Play();

        if (shakeSequence2 != null)
            shakeSequence2.Play();

        if (secondShakeSequence != null)
            secondShakeSequence.Play();

        if (secondShakeSequence2 != null)
            secondShakeSequence2.Play();
    }


    public void Shock(float time = .5f, Vector2 punch = new Vector2(), int vibrato = 10, float randomness = .1f)
    {
        if (pup == null)
            Awake();

        // Damps any current offset before the new punch.
        transform.localPosition *= .8f;
        
        float rand=UnityEngine.Random.Range(-randomness, randomness);
        // Scales punch by up to half the randomness either way: randomness 0.1 gives a factor
        // between 0.95 and 1.05.
        punch*=1+rand*.5f;

        if (punch == Vector2.zero)
            punch = new Vector2(5, 0);

        int ind = shockValues.Count;
        
        // The first shock into an empty list reserves slot 0 for Shake, starts updateShake and
        // takes slot 1.
        if (ind == 0)
        {
            pup.SetUpdate(updateShake,"updateShake");
            ind = 1; //set to one because index 0 is added here for the base value
            shockValues.Add(new Vector2());
        }

        shockValues.Add(new Vector2());

        // Uses 75% of the punch and doubles vibrato. Randomness is multiplied by 900 and capped at
        // 100, so 0.1 becomes 90.
        Tweener final=DOTween.Shake(() => (Vector3)shockValues[ind], x => setTransformPos(x, ind), time, punch*.75f, (vibrato*2), Mathf.Min(100,randomness*900));

        pup.Tween("punch"+ind,final);

        // However the tween ends, its slot is zeroed and the list is checked for cleanup.
        final.OnKill(()=>ComebackFinished(ind));
    }

    /// <summary>
    /// Rotates v counterclockwise by angle degrees; ca holds the sine and sa the cosine, so (1,0)
    /// at 90 becomes (0,1).
    /// </summary>
    private Vector2 rotateVector(Vector2 v, float angle)
    {
        float ca = Mathf.Sin(angle * Mathf.Deg2Rad);
        float sa = Mathf.Cos(angle * Mathf.Deg2Rad);
        var rx = v.x;
        var ry = v.y;

        v.x = sa * rx - ca * ry;
        v.y = ca * rx + sa * ry;

        return v;
    }

    private void updateShake()
    {

        Vector2 vv;

        vv = new Vector2();

        for (int i = shockValues.Count - 1; i >= 0; i--)
        {
            vv += shockValues[i];
        }

        tr.localPosition = new Vector3(vv.x, vv.y, tr.localPosition.z);

    }
    private void setTransformPos(Vector2 newValue, int index)
    {
        shockValues[index] = newValue;
    }
    /// <summary>
    /// Zeroes the next slot and eases this one back to zero over 0.1 s before running the cleanup
    /// check.
    /// </summary>
    private void ComebackTo0(int index)
    {
        shockValues[index + 1] = new Vector2();
        pup.Tween("punch " + index, DOTween.To(() => shockValues[index], delegate(Vector2 x)
        {
            setTransformPos(x, index);
        }, new Vector2(0, 0), .1f).OnComplete(()=>ComebackFinished(index))
        );
    }

    private void ComebackFinished(int index)
    {
        shockValues[index] = new Vector2();

        int i;
        // Scans from the end for any non-zero slot; i reaches -1 only when all slots are zero.
        for (i = shockValues.Count - 1; i >= 0; i--)
        {
            if (shockValues[i].sqrMagnitude > 0)
                break;
        }
        if (i==-1){
        // Stops summing and empties the list, so the next Shock or Shake re-adds slot 0.
        pup.SetUpdate(null, "updateShake");
        shockValues.Clear();
        }

    }

    public void Shake(float time=-1, Vector2 shake = new Vector2(), int vibrato = 12, float randomness = 90)
    {
		transform.localPosition *= .8f;
        Tweener t;
        bool infinite;
        // A non-positive time means a 10 s shake looped until cancelled.
        if (time <= 0)
        {
            infinite = true;
            time = 10;
        }
        else
            infinite = false;

        int ind = 0;
        
        if (shockValues.Count == 0)
        {
            pup.SetUpdate(updateShake,"updateShake");
            shockValues.Add(new Vector2());
        }

        // Shake always drives slot 0 and resets it first.
        shockValues[ind] = new Vector2();
        
        if (shake == Vector2.zero)
            shake = new Vector2(5, 5);


        t = DOTween.Shake(() => shockValues[ind], x => setTransformPos(x, ind), time, shake, vibrato, randomness);

        pup.Tween("shake",t);

        if (infinite)
            t.SetLoops(-1);
        t.OnKill(delegate
        {
            pup.CancelTween("shake");
            ComebackFinished(ind);
         
        });

    }

    void Update()
    {
		// Shrinks localPosition by 10% per frame toward rest.
		transform.localPosition = transform.localPosition*.9f;
    }

    private void ComebackTo0Shake(int index)
    {
        pup.Tween("punch " + index, DOTween.To(() => shockValues[index], delegate(Vector2 x)
        {
            setTransformPos(x, index);
        }, new Vector2(0, 0), .1f).OnComplete(()=>ComebackFinished(index))
        );
    }

    public void stopShake()
    {
        pup.CancelTween("shake");
    }
}
