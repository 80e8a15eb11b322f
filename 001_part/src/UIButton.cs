/*
 * A button in a UI group that, when selected, calls the method named by `function` on UI.FPI
 * through reflection and passes itself as the argument. Selection comes from Select calls, from
 * highlighting when the control allows highlight to mean select, or from a touch that begins over
 * the button's collider. Broadcasts on UI.caller switch availability: DisableAll and DisableAllBut
 * make buttons unavailable and subscribe them to RecoverFromDisable, which restores them and
 * unsubscribes. Other components hear each state change through SendMessage.
 */
using System;
using UnityEngine;
using System.Reflection;

public class UIButton : UIGrouped
{
    UnityEngine.Object fpi;
    protected UIControl myControl;
    protected MethodInfo SF;
    public string function;

    bool highlit = false;
    protected Collider2D myCollider;

    public UIButton()
    {

    }

    protected override void Awake2()
    {
        base.Awake2();
        fpi = UI.FPI;
        // When no public method has this name, SF stays null and Invoke does nothing.
        SF = fpi.GetType().GetMethod(function);
        myCollider = GetComponentInChildren<Collider2D>(true);

        UI.caller.Listen("DisableAll", OnDisableAll);
        UI.caller.Listen<string[]>("DisableAllBut", OnDisableAllBut);

        // Buttons on the "UI" layer map touches through UI.camera, and other buttons use the
        // object named gameCamera.
        if (gameObject.layer == LayerMask.NameToLayer("UI"))
            myCamera = UI.camera;
        else
            myCamera = GameObject.Find("gameCamera").GetComponent<Camera>(); ;
    }

    void OnDisableAll()
    {
        available = false;
        wasOnDisable = true;

        // Subscribing only here means a later RecoverFromDisable restores only the buttons that
        // were disabled by a broadcast.
        UI.caller.Listen("RecoverFromDisable", OnRecoverFromDisable);
    }
    void OnDisableAllBut(string[] name)
    {
        // Example: with DisableAllBut("Play"), an available button named "Quit" is disabled and
        // listens for recovery, while "Play" is forced available and stops listening.
        if (Array.IndexOf(name, base.name) == -1 && available && !wasOnDisable)
        {
            available = false;
            wasOnDisable = true;

            UI.caller.Listen("RecoverFromDisable", OnRecoverFromDisable);
        }
        else if (Array.IndexOf(name, base.name) > -1)
        {
            available = true;
            wasOnDisable = false;

            UI.caller.CancelListen("RecoverFromDisable", OnRecoverFromDisable);
        }
    }

    void OnRecoverFromDisable()
    {
        UI.caller.CancelListen("RecoverFromDisable", OnRecoverFromDisable);
        wasOnDisable = false;
        available = true;
    }

    /// <summary>
    /// These static helpers broadcast to every button that is listening.
    /// </summary>
    public static void DisableAllBut(params string[] name)
    {
        UI.caller.Call<string[]>("DisableAllBut", name);
    }
    public static void RecoverFromDisableAll()
    {
        UI.caller.Call("RecoverFromDisable");
    }

    bool _available = true;
    public bool available
    {
        get { return _available; }
        set
        {
            // Messages go out only on a real change of value.
            if (value != _available)
            {
                // The object is briefly activated, and detached from an inactive parent, so it is
                // active in the hierarchy while the messages are sent. Both the active state and
                // the parent are restored afterwards.
                bool wasActiveSelf = gameObject.activeSelf;

                if (!wasActiveSelf)
                    gameObject.SetActive(true);

                bool wasActiveInHierarchy = gameObject.activeInHierarchy;
                Transform parent = transform.parent;

                if (!wasActiveInHierarchy) transform.parent = null;

                if (value)
                    SendMessage("OnAvailable", SendMessageOptions.DontRequireReceiver);
                else
                    SendMessage("OnUnavailable", SendMessageOptions.DontRequireReceiver);

                gameObject.SetActive(wasActiveSelf);

                if(!wasActiveInHierarchy) transform.parent = parent;

                _available = value;
            }
        }
    }

    public virtual void SetMyControl(UIControl myControl)
    {
        this.myControl = myControl;
		// A button with no group joins the group named after its control.
		if(string.IsNullOrEmpty(group))
		{
			group = myControl.name;
			RegisterToGroup(group);
        }
    }

    public virtual bool Select(bool instant = false)
    {
        Inputs.SuspendThisFrame();

        // The call is refused while the control is not all active or the button is unavailable,
        // unless instant is set. A button with no control always goes ahead.
        if (myControl != null)
            if (!myControl.isAllActive || !_available)
                if (!instant) return false;

        CleanSelect(instant);

        return true;
    }

    protected virtual void CleanSelect(bool instant)
    {
        SendMessage("OnSelect", instant, SendMessageOptions.DontRequireReceiver);
        
        GroupSelectMe(instant);

        if (myControl != null)
            myControl.selectedButton = this;

        Invoke();
    }

    protected void Invoke()
    {
        if (SF == null) return;

        // The target method gets the button as its only argument.
        SF.Invoke(fpi, new object[] { this });
    }

    internal virtual void Highlight(bool instant = false)
    {
        if (myControl != null)
            if (!myControl.isAllActive || !_available || highlit)
                if (!instant) return;

        SendMessage("OnHighlight", instant, SendMessageOptions.DontRequireReceiver);

        if(myControl != null)
            if(myControl.highlightMeansSelect == HighlightToSelectType.yes || UI.usesControllers && myControl.highlightMeansSelect == HighlightToSelectType.controller)
            {
                Select(instant);
            }

        highlit = true;
    }

    internal virtual void UnHighlight(bool instant = false)
    {
        if (myControl != null)
            if (!myControl.isAllActive || !_available || !highlit)
                if (!instant) return;

        SendMessage("OnUnHighlight", instant, SendMessageOptions.DontRequireReceiver);

        highlit = false;
    }

    protected override void UnGroupSelect(bool instant = false)
    {
        base.UnGroupSelect(instant);
        // Deselecting the group also unselects and unhighlights the button, and each step sends
        // its own message.
        UnSelect(instant);
        UnHighlight(instant);
    }

    void OnEnable()
    {
        
    }

    public virtual void UnSelect(bool instant = false)
    {
        SendMessage("OnUnSelect", instant, SendMessageOptions.DontRequireReceiver);
    }

    Camera myCamera;
    private bool wasOnDisable = false;

    void Update()
    {
        if (myCollider != null)
        {
            if (Input.touchCount > 0)
            {
                var i = Input.touchCount;
                // Touches are checked from last to first, and each touch that began over the
                // collider calls Select again.
                while (i-- > 0)
                {
                    var touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        Vector3 pos = touch.position;
                        // OverlapPoint on a 2D collider tests only x and y of the world point.
                        pos.z = transform.position.z;
                        if (myCollider.OverlapPoint(myCamera.ScreenToWorldPoint(pos)))
                            Select();
                    }
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        if (myControl != null)
            myControl.UpdateBehaviours();

        // All three listeners are removed so later broadcasts do not reach a destroyed button.
        UI.caller.CancelListen("DisableAll", OnDisableAll);
        UI.caller.CancelListen<string[]>("DisableAllBut", OnDisableAllBut);
        UI.caller.CancelListen("RecoverFromDisable", OnRecoverFromDisable);

        base.OnDestroy();
    }
}
