using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class UIControl : MonoBehaviour
{
	GameObject myItem;

	//If this is true, showing or hiding this page does not take control away from or give it back to other pages
	public bool allowPagesBehind = false;

	//This is used so that you buffer the controls (ctrlSwitch) when you first get control, you don't need this unless you want it to be really easy for the player to make a mistake.
	[HideInInspector]
	public float inputHoldbackTime = 0.2f;
	float realInputHoldbackTime;
	bool onHoldback = false;

	//If this is true, then its enabled.
	private bool isEnabled;
	//If this is greater than zero, you don't have control. Number refers to how many pages are shown over this one.
	public int controlQueue;
	//An array of buttons used for the controls
	UIButton[] buttons;
	//the buttons you can access from where you are, or simply all buttons if you are on a default page
	UIButton[] currentButtons;
	//Is set to what button the player has selected
	[NonSerialized]
	internal UIButton _theSelectedButton;
	public UIButton selectedButton;
	//Remember the button selected next time you come around!
	public bool keepSelectedButton;
	/// <summary>
	/// This exists so that the player doesn't complete two actions with one input.
	/// Say you have two pages, when you select a button on one page, you automatically select something again because you pressed a button before you got control.
	/// Check currentlyActive to see why its important. 
	/// </summary>
	bool interrupted;

	bool lastShown;
	int numShow;
	bool started;

	//Assign which players the control uses.
	[SerializeField, HideInInspector]
	public bool[] controlSwitch = new bool[4] { true, true, true, true };//Default is four players.

	//Should we regard the axis as a Grid or a line?
	public bool grid = true;

	//If true, control things like the vertical and horizontal things
	public bool basicControls = true;

	//unregister when done
	List<Action> unregisters;

	//When you go to the page, when do you select the button?
	public bool selectButtonOnShow;

	public HighlightToSelectType highlightMeansSelect;

	//Only one control can take control of the game at one moment, so configure in editor which control controls it. Should be the default one however.
	internal static List<UIControl> controlled = new List<UIControl>(); 

	//Disables all CTRLs during certain moments
	public static bool canControl = true;

	//Setup my test item.
	void Awake()
    {
        SetMyItem(gameObject);
        _theSelectedButton = selectedButton;
    }

	void Start()
	{
		started = true;
		OnShowMe();
	}

	void OnShowMe()
	{
		// Guards against running twice: Start and OnEnable both call this, and lastShown stays
		// true until OnDisable sees the object inactive.
		if (!started || lastShown) return;
		lastShown = true;
		UI.caller.Listen<UIControl>("shownPage", OnPageShown);
		UI.caller.Listen<UIControl>("hidPage", OnPageHid);
		controlQueue = 0;
		isEnabled = true;
		onHoldback = true;
		realInputHoldbackTime = inputHoldbackTime;
		currentButtons = buttons;
		BeginHoldbackTime();
		// Every other listening page raises its controlQueue, so only the newest page keeps input.
		if (!allowPagesBehind) UI.caller.Call("shownPage", this);
		// With a controller, something must be highlighted, so the top-left available button is
		// chosen when none is set.
		if (_theSelectedButton == null && UI.usesControllers)
		{
			_theSelectedButton = FindHighestLeftestButton();
		}
		if (selectedButton == null)
		{
			selectedButton = _theSelectedButton;
		}
		else
		{
			_theSelectedButton = selectedButton;
		}
		if (!controlled.Contains(this)) controlled.Add(this);
		resetButtons();
	}

	//All this does is register all my events and input actions
	void OnEnable()
	{
		OnShowMe();
		if (basicControls && UI.usesControllers)
		{
			// Drops any earlier registrations first so repeated enabling never registers the same
			// callback twice.
			OnDisable();
			unregisters = new List<Action>();
			int i = controlSwitch.Length;
			while (i-- > 0)
			{
				if (!controlSwitch[i]) continue;
				// controlSwitch index 0 is player 1.
				var player = i + 1;
				Inputs.RegisterControl(InputPhase.ButtonDown, ControllerButton.A, player, OnSelectButton, 15, 10);
				Inputs.RegisterControl(InputPhase.AxisRepeat, AxisedControl.LeftStick, player, OnMoveCursor, 15, 10);
				// The captured player copy is per iteration, so each unregister matches its own
				// registration.
				unregisters.Add(() => { Inputs.UnRegisterControl(InputPhase.ButtonDown, ControllerButton.A, player, OnSelectButton); });
				unregisters.Add(() => { Inputs.UnRegisterControl(InputPhase.AxisRepeat, AxisedControl.LeftStick, player, OnMoveCursor); });
			}
		}
	}

	void OnMoveCursor(Vector2 direction)
	{
		if (grid)
		{
			var absX = Mathf.Abs(direction.x);
			var absY = Mathf.Abs(direction.y);
			// Diagonal input whose axes differ by less than 0.5 is ambiguous on a grid, so the
			// repeat is cancelled instead of guessing a direction.
			if (Mathf.Abs(absX - absY) < 0.5f)
			{
				Inputs.CancelLastAxis();
				return;
			}
			bool isX = absX > absY;
			// Snaps to one axis, e.g. (0.9, 0.2) becomes (1, 0).
			direction = new Vector2(isX ? direction.x > 0 ? 1 : -1 : 0, isX ? 0 : direction.y > 0 ? 1 : -1);
		}
		direction.Normalize();
		if (buttons.Length > 0)
			HighlightNextButton(direction);
	}

	void OnSelectButton()
	{
		if (_theSelectedButton != null && isAllActive)
		{
			_theSelectedButton.Select();
		}
	}

	public void RefreshControls()
	{
		OnDisable();
		OnEnable();
	}

	//Unregister control input
	void OnDisable()
	{
		// Disabling a component on an active object does not count as hiding the page.
		lastShown = gameObject.activeInHierarchy;
		if (!lastShown && started)
			OnHideMe();
		if (unregisters == null) return;
		int i = unregisters.Count;
		while (i-- > 0)
			unregisters[i]();
		unregisters = new List<Action>();

	}

	UIButton FindHighestLeftestButton()
	{
		Array.Sort(buttons, leftestHighest);
		return buttons.Length > 0 ? buttons[0] : null;
	}

	int leftestHighest(UIButton x, UIButton y)
	{
		// Weights height three times more than leftness; unavailable buttons get a huge penalty so
		// they sort last. Example: x=2,y=1 scores 10.
		return (int)((y.transform.position.x * -10 + y.transform.position.y * 30) - (y.available ? 0 : 999999999) - (x.transform.position.x * -10 + x.transform.position.y * 30 - (x.available ? 0 : 999999999)));
	}

	void resetButtons()
	{
		if (UI.usesControllers)
		{
			if (_theSelectedButton != null)
				_theSelectedButton.Highlight(true);
			else
			{
				int i = buttons.Length;
				while (i-- > 0)
				{
					buttons[i].UnHighlight(true);
				}
			}
		}
		else if (_theSelectedButton != null && selectButtonOnShow)
		{
			StartCoroutine(SelectSelectedButton());
		}
	}

	IEnumerator SelectSelectedButton()
	{
		yield return new WaitForEndOfFrame();
		_theSelectedButton.Select(true);
	}

	void OnHideMe()
	{
		UI.caller.CancelListen<UIControl>("shownPage", OnPageShown);
		UI.caller.CancelListen<UIControl>("hidPage", OnPageHid);
		controlQueue = 0;
		isEnabled = false;
		if (!allowPagesBehind) UI.caller.Call("hidPage", this);
		interrupted = false;
		if (!keepSelectedButton)
			_theSelectedButton = selectedButton;
		selectedButton = null;
		controlled.Remove(this);
	}

	void Interrupted()
	{
		// Holds input until ReactionFinished so one press cannot also act on the page shown in
		// response.
		interrupted = onHoldback = true;
	}

	void ReactionFinished()
	{
		interrupted = false;
		// After a reaction the holdback is shortened by 0.2 seconds; with the default of 0.2 this
		// is zero.
		realInputHoldbackTime = inputHoldbackTime - 0.2f;
		BeginHoldbackTime();
	}

	void BeginHoldbackTime()
	{
		if (!interrupted && gameObject.activeInHierarchy)
			StartCoroutine(Holdback());
	}

	IEnumerator Holdback()
	{
		yield return new WaitForSeconds(realInputHoldbackTime);
		// A new interruption during the wait keeps input held back.
		if (!interrupted)
			onHoldback = false;
	}

	void OnPageHid(UIControl obj)
	{
		if (obj.allowPagesBehind || obj == this || !isEnabled) return;
		controlQueue--;
		// Clamped because a hide can arrive without a matching show.
		if (controlQueue < 0) controlQueue = 0;
	}

	void OnPageShown(UIControl obj)
	{
		if (obj.allowPagesBehind || obj == this) return;
		controlQueue++;
	}

	public bool isAllActive
	{
		get
		{
			// Input is accepted only when shown, past holdback, not covered by another page, and
			// globally allowed.
			return isEnabled && !onHoldback && controlQueue <= 0 && canControl;
		}
	}

	public void UpdateBehaviours()
	{
		// Nested controls and subcategories are detached for the search so their buttons are not
		// claimed by this control; subcategories themselves still count as buttons.
		var backup = new Dictionary<Transform, Transform>();
		UIControl[] myCtrls = myItem.GetComponentsInChildren<UIControl>();
		UIControlSubcategory[] mySCCtrls = myItem.GetComponentsInChildren<UIControlSubcategory>();
		//bumped them out the way
		int i = myCtrls.Length;
		while (i-- > 0)
		{
			UIControl ctrl = myCtrls[i];
			if (ctrl == this) continue;
			backup[ctrl.transform] = ctrl.transform.parent;
			ctrl.transform.parent = null;
		}
		i = mySCCtrls.Length;
		while (i-- > 0)
		{
			UIControlSubcategory scCtrl = mySCCtrls[i];
			backup[scCtrl.transform] = scCtrl.transform.parent;
			scCtrl.transform.parent = null;
		}
		List<UIButton> mybtns = new List<UIButton>(mySCCtrls);
		mybtns.AddRange(GetComponentsInChildren<UIButton>());
		buttons = mybtns.ToArray();

		i = buttons.Length;
		while (i-- > 0)
		{
			buttons[i].SetMyControl(this);
		}

		//Places them back in their proper transformation
		if (myCtrls.Length > 1 || mySCCtrls.Length > 0)
		{
			i = myCtrls.Length;
			while (i-- > 0)
			{
				if(myCtrls[i] != this)
					myCtrls[i].transform.parent = backup[myCtrls[i].transform];
			}
			i = mySCCtrls.Length;
			while (i-- > 0)
			{
				mySCCtrls[i].transform.parent = backup[mySCCtrls[i].transform];
			}
		}
	}

	#region moving

	void HighlightNextButton(Vector2 direction)
	{
		UIButton[] posibilities = Array.FindAll(currentButtons, x => GoodButtons(x, direction));
		if (posibilities.Length == 0)
		{
			// When nothing fits inside a subcategory's set, the search widens to all buttons once.
			if(currentButtons != buttons)
			{
				currentButtons = buttons;
				HighlightNextButton(direction);
			}
			return;
		}
		Array.Sort(posibilities, (x, y) => SortGoodButtons(x, y, direction));
		var best = posibilities[0];
		best.Highlight();
		_theSelectedButton = best;
	}

	int SortGoodButtons(UIButton x, UIButton y, Vector2 direction)
	{
		if (x == y) return 0;
		Vector2 xD = x.transform.position - _theSelectedButton.transform.position;
		Vector2 yD = y.transform.position - _theSelectedButton.transform.position;
		var xDot = Vector2.Dot(direction, xD.normalized);
		var yDot = Vector2.Dot(direction, yD.normalized);

        //Favor right and left
        xD.x *= 0.75f;
		yD.x *= 0.75f;
		var xMag = xD.magnitude;
		var yMag = yD.magnitude;
		float scaleMag = xMag / yMag;
		// When angles are similar or distances differ by more than twice, the nearer button wins;
		// otherwise the better-aligned one wins.
		if (Mathf.Abs(yDot - xDot) < (grid ? 0.4f : 0.2f) || scaleMag < 0.5f || scaleMag > 2f)
			return scaleMag > 1 ? 1 : -1;
		return (int)((yDot - xDot)*1000f);
	}

	bool GoodButtons(UIButton button, Vector2 direction)
	{
		if (button == _theSelectedButton) return false;
		Vector2 buttonDirection = button.transform.position - _theSelectedButton.transform.position;
		var buttonDot = Vector2.Dot(direction, buttonDirection.normalized);
		// A grid accepts anything within wide angle of the direction (dot over 0.1); a line needs
		// dot over 0.5.
		return button.available && buttonDot > (grid ? 0.1f : 0.5f);
    }
    #endregion

    /// <summary>
    /// Sets the parent of the control
    /// </summary>
    /// <param name="obj"></param>
    public void SetMyItem(GameObject obj)
    {
        myItem = obj;
		UpdateBehaviours();
    }

    #region internal

	internal void SetNewSetOfButtons(UIButton[] btns)
	{
		currentButtons = btns;
	}

	#endregion
}
