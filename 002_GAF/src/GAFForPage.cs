using UnityEngine;

/// <summary>
/// Plays a page's show and hide on a GAF clip (mc, on the page or under it), the way a UIReaction plays
/// them on a tween: the page is told when the clip's animation is over (ReactionFinished), and a hide
/// waits for it before the page goes away. The clip tells its end by a "stop" event; a subclass may end
/// a hide of its own by calling OnHideFinished.
/// </summary>
public class GAFForPage : MonoBehaviour
{
    protected MovieClip mc;

    protected virtual void Awake()
    {
        mc = GetComponentInChildren<MovieClip>(true);
    }

    protected virtual void OnShow(bool instant)
    {
        mc.gameObject.SetActive(true);
        mc.OnStopFromEvent = OnReactionFinished;
        mc.gotoAndPlay("show");
    }

    protected virtual void OnHide(bool instant)
    {
        if (instant)
        {
            mc.OnStopFromEvent = null;
            mc.Stop();
            return;
        }
        // The page stays up until the clip's hide is over.
        SendMessage("Interrupted", SendMessageOptions.DontRequireReceiver);
        mc.OnStopFromEvent = OnHideFinished;
        mc.gotoAndPlay("hide");
    }

    protected void OnReactionFinished()
    {
        SendMessage("ReactionFinished", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Also heard from the page itself once it has hidden; by then it has nothing left to wait for.
    /// </summary>
    protected void OnHideFinished()
    {
        mc.OnStopFromEvent = null;
        OnReactionFinished();
    }
}
