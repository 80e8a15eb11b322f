using System;
using UnityEngine;

/// <summary>
/// The page named "Transition" that covers the screen while the game changes what is behind it.
/// TransitTo shows it, runs the action once the screen is covered, then hides it. The UI behind is
/// frozen ("Freeze" on UI.caller) from the moment it is covered until it is uncovered again
/// ("Unfreeze"). The "Transition" event on the main caller uncovers the screen at once.
/// </summary>
public class Transition : UIPage
{
    Action onCovered;
    bool frozen;

    protected override void Awake2()
    {
        base.Awake2();
        PuppetMaster.caller.Listen("Transition", OnTransition);
    }

    /// <summary>
    /// A call made while the cover is still coming adds its action to the one waiting; a call made
    /// while covered runs at once.
    /// </summary>
    public void TransitTo(Action act)
    {
        if (onCovered != null)
        {
            onCovered += act;
            return;
        }
        onCovered = act;
        interrupted = false;
        Show();
        // No reaction is playing the cover in, so there is nothing to wait for.
        if (!interrupted) Covered();
    }

    void OnShowFinished()
    {
        Covered();
    }

    void Covered()
    {
        if (onCovered == null) return;
        Action act = onCovered;
        onCovered = null;
        if (!frozen)
        {
            frozen = true;
            UI.caller.Call("Freeze");
        }
        act();
        Hide();
    }

    void OnTransition()
    {
        if (_isShown && onCovered == null) Hide();
    }

    void OnHideFinished()
    {
        if (frozen)
        {
            frozen = false;
            UI.caller.Call("Unfreeze");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PuppetMaster.caller.CancelListen("Transition", OnTransition);
    }
}
