/*
 * When highlighted, this button narrows its control's navigation to its own child buttons and
 * passes the highlight to defaultHighlighted. It never unhighlights itself.
 */
using System;
using UnityEngine;

/// <summary>
/// Upon selection, highlights a sub group of buttons instead of its group of buttons.
/// </summary>
public class UIControlSubcategory : UIButton
{
	public UIButton defaultHighlighted;
	UIButton[] myButtons;

	protected override void Awake2()
	{
		// Makes setup run once, whether it is first reached here or through SetMyControl.
		if (myButtons != null) return;
		base.Awake2();
		myButtons = Array.FindAll(GetComponentsInChildren<UIButton>(), x => x != this);
		int i = myButtons.Length;
		while (i-- > 0)
		{
			var button = myButtons[i];
			// Children whose group is empty or equals this object's name are moved into this
			// subcategory's own group.
			if (button.group == name || string.IsNullOrEmpty(button.group))
				button.RegisterToGroup(group);
		}
	}

	public override void SetMyControl(UIControl myControl)
	{
		if (myButtons == null) Awake2();
		base.SetMyControl(myControl);
		int i = myButtons.Length;
		while (i-- > 0)
		{
			myButtons[i].SetMyControl(myControl);
		}
	}

	internal override void Highlight(bool instant = false)
	{
		myControl.SetNewSetOfButtons(myButtons);
		defaultHighlighted.Highlight();
	}
	
	internal override void UnHighlight(bool instant = false) { }
}
