using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIGrouped;
/// It is group together with things that have the same group name to group them together.
/// GroupSelectMe is used upon selection to unselect the rest of the group.
/// These are things like tabs
/// </summary>
public class UIGrouped : UIReacting
{
    /// <summary>
    /// Static across all instances: one selected item per group name and, for non-page items, the
    /// list of members.
    /// </summary>
    static Dictionary<string, UIGrouped> groupSelected = new Dictionary<string, UIGrouped>();
    static Dictionary<string, List<UIGrouped>> groupsBt = new Dictionary<string, List<UIGrouped>>();

	private List<string> myGroup;
	private List<UIGrouped> myGroupBt;

	public string group = string.Empty;

	protected override void Awake2()
	{
        RegisterToGroup(group);
		base.Awake2();
	}

    /// <summary>
    /// Selects the item within its group, unselecting the previously selected one.
    /// </summary>
    /// <param name="item"></param>
    public static void SelectThis(UIGrouped item)
	{
		item.GroupSelectMe();
	}

    /// <summary>
    /// This deselects the currently selected button or page depending on type
    /// </summary>
    /// <param name="instant"></param>
	public void GroupSelectMe(bool instant = false)
	{
		if (myGroup == null) return;
		UIGrouped unselect;
		groupSelected.TryGetValue(group, out unselect);
		// Selecting the already selected member does nothing.
		if (unselect == this) return;
		if (instant)
		{
			// Pages are found by name through UI.Get; other members come from the object list.
			if (this is UIPage)
			{
				int i = myGroup.Count;
				while (i-- > 0)
				{
					var item = myGroup[i];
					if (item == name) continue;
					UIGrouped value = UI.Get(item) as UIGrouped;
					if (value != null)
						value.UnGroupSelect(instant);
				}
			}
			else
			{
				var myGroups = groupsBt[group];
				int i = myGroups.Count;
				while (i-- > 0)
				{
					UIGrouped value = myGroups[i];
					if (value != this)
						value.UnGroupSelect(instant);
				}
			}
		}
		else if (unselect != null)
			unselect.UnGroupSelect(instant);
		// Recorded after unselecting so the previous selection is read first.
		groupSelected[group] = this;
	}

	protected virtual void UnGroupSelect(bool instant = false) { }

	internal void RegisterToGroup(string str = "")
	{
		// Leaves any old group before joining a new one.
		if (myGroup != null) UnregisterToGroup();
		group = str;
		if (string.IsNullOrEmpty(group)) return;
		if (!UI.instance.groups.TryGetValue(group, out myGroup))
		{
			myGroup = new List<string>();
			UI.instance.groups.Add(group, myGroup);
			// A new group starts with no selection.
			groupSelected[group] = null;
		}
		if (!myGroup.Contains(name))
			myGroup.Add(name);
		if (!(this is UIPage))
		{
			if (!groupsBt.TryGetValue(group, out myGroupBt))
			{
				myGroupBt = new List<UIGrouped>();
				groupsBt.Add(group, myGroupBt);
			}
			if (!myGroupBt.Contains(this))
				myGroupBt.Add(this);
		}
	}

	protected void UnregisterToGroup()
	{
		if (!(this is UIPage) && myGroupBt != null)
			myGroupBt.Remove(this);
		if (myGroup != null)
		{
			myGroup.Remove(name);
			if (groupSelected.ContainsKey(group) && groupSelected[group] == this)
				groupSelected[group] = null;
			myGroup = null;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Pages skip this, so their names stay in the shared group list.
		if (!(this is UIPage))
			UnregisterToGroup();
	}
}
