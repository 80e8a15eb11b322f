/*
 * Turns controller button presses into calls of a named method on UI.FPI. ButtonInfo and AxisInfo
 * each hand out one shared instance that Get overwrites, so an earlier result changes on the next
 * call. UIControlReaction resolves the method in Awake. While enabled, it registers for every
 * configured button and enabled player, and it calls the method with the item only when the
 * sibling UIControl reports isAllActive.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Info when you inputted a button.
/// </summary>
public class ButtonInfo
{
	private static ButtonInfo instance;
	public int player;
	public ControllerButton button;
	public static ButtonInfo Get(ControllerButton button, int player)
	{
		if (instance == null)
		{
			instance = new ButtonInfo();
		}
		instance.button = button;
		instance.player = player;
		return instance;
	}
}

/// <summary>
/// Info when you inputted an axis
/// </summary>
public class AxisInfo
{
	private static AxisInfo instance;
	public int player;
	public Vector2 value;
	public static AxisInfo Get(Vector2 value, int player)
	{
		if (instance == null)
		{
			instance = new AxisInfo();
		}
		instance.value = value;
		instance.player = player;
		return instance;
	}
}

public class UIControlReaction : MonoBehaviour
{
	protected UIItem myItem;
	[SerializeField]
	//Buttons that should be setup as a reaction.
	private ControllerButton[] buttons;

	[HideInInspector]
	//Reaction function you want in the GameObject.
	public string function;
	private MethodInfo SF;
	private UnityEngine.Object fpi;
	private UIControl controls;
	private List<Action> unregisters = new List<Action>();

	void Awake()
	{
		// function must name a public method of the UI.FPI object's type. Its MethodInfo is
		// resolved once here and reused on every input.
		fpi = UI.FPI;
		SF = fpi.GetType().GetMethod(function);
		controls = GetComponent<UIControl>();
		SetMyItem(gameObject);
	}

	internal void SetMyItem(GameObject value)
	{
		myItem = value.GetComponent<UIItem>();
	}

	void OnEnable()
	{
		unregisters = new List<Action>();
		int i = buttons.Length;
		while (i-- > 0)
		{
			int j = controls.controlSwitch.Length;
			while (j-- > 0)
			{
				if (!controls.controlSwitch[j]) continue;
				// These copies of the loop counters let each unregister closure keep its own
				// button and player rather than the counters' final values. Player numbers passed
				// to Inputs are 1-based.
				var i2 = i;
				var j2 = j;
				Inputs.RegisterControl(InputPhase.ButtonRepeat, buttons[i2], j2 + 1, OnInput, 15, 10);
				unregisters.Add(() => { Inputs.UnRegisterControl(InputPhase.ButtonRepeat, buttons[i2], j2 + 1, OnInput); });
			}
		}
	}

	public void RefreshControls()
	{
		OnDisable();
		OnEnable();
	}

	void OnDisable()
	{
		int i = unregisters.Count;
		while (i-- > 0)
		{
			unregisters[i]();
		}
		unregisters = new List<Action>();
	}

	void OnInput()
	{
		if (controls.isAllActive)
			SF.Invoke(fpi, new object[] { myItem });
	}
}
