/*
 * Shows one fill segment whose val runs from 0 to total, either by choosing a frame of an animated
 * sprite or by moving the top edge of a clipped sprite. init must run first, because it picks the
 * mode and the sprites the setters use. Entering or leaving the full state calls the virtual
 * showFull and unFull hooks that subclasses override.
 */
using UnityEngine;

public class Puck : MonoBehaviour {
    tk2dAnimatedSprite anim;
    int totalFrames;
    tk2dClippedSprite clip;
    tk2dSprite bg;
    /// <summary>
    /// Clipped mode only: resets the y scale to 1 to measure the natural height, then scales so the
    /// drawn height equals value; natural 0.5 and value 2 give scale 4.
    /// </summary>
    public float height{ set{
        if (anim)
            return;
        Vector3 scale = bg.scale;
        scale.y = 1;
        bg.scale = scale;
        float actualHeight = bg.GetComponent<Renderer>().bounds.extents.y * 2;
        scale.y = value / actualHeight;
        bg.scale = clip.scale = scale;
    } }
    private Vector3 zeroTransformPos;
    private Vector3 zeroTransformScale;
    private Vector3 fullTransformPos;
    private Vector3 fullTransformScale;

    public virtual void init() {
        DontDestroyOnLoad(gameObject);
        anim = GetComponent<tk2dAnimatedSprite>();
        if (anim) {
            anim.SetFrame(0);
            totalFrames = anim.CurrentClip.frames.Length;
        } else {
            clip = GetComponentInChildren<tk2dClippedSprite>();
            bg = transform.FindChild("fillBehind").GetComponent<tk2dSprite>();
            clip.clipTopRight = new Vector2(1, 0);
        }
    }
    [System.NonSerialized]
    public float total;
    float _val;
    bool _full; bool full{ get { return _full; } set {_full = value; if (name == "iTest") { Debug.Log(" set full "+value); } } }
    bool special;

    public float val { get { return _val; } 
        set {
            if (value == _val)
                return;
            value = value > total ? total : value;
            value = value < 0 ? 0 : value;
            _val = value;
            float percent = value / total;
            bool prevFull = full;
            // A value within 0.03 of total counts as full. The hooks fire only when the state
            // changes, so repeated full values do not replay showFull.
            full = value + 0.03f >= total;
            if (anim) {
                // With 10 frames, percent 0.5 gives frame ceil(4.5) = 5, so any value above zero
                // shows at least frame 1.
                anim.SetFrame(Mathf.CeilToInt((totalFrames - 1) * percent));
            } else {
                clip.clipTopRight = new Vector2(1, percent);
            }
            if (prevFull == false && full == true) {
                showFull(special);
            } else if (prevFull == true && full == false) {
                unFull();
            }
        }
    }

    public void destroy() {
        Destroy(gameObject);
    }

    protected virtual void showFull(bool instant) {
    }
    protected virtual void unFull() {

    }
    /// <summary>
    /// special is set only for this one assignment and reaches showFull as its instant flag.
    /// </summary>
    internal void setVal(float val, bool special) {
        this.special = special;
        this.val = val;
        this.special = false;
    }
    public bool showLine { set {
            GetComponent<Renderer>().enabled = value;
        } }
}
