/*
 * Shows a shading page at this reaction's item while the reaction is active. Both shade pages are
 * instantiated on the first call. A static counter of active shades picks the first shade only
 * when in game and no other shade is up; otherwise it picks the second. The counter rises on each
 * call and falls on each uncall.
 */
using UnityEngine;

public class UIReactionShade2 : UIReaction 
{
	public UIPage shadingPage;
	public UIPage shadingPage2;
	
	UIPage shade;
	UIPage shade2;
	
	UIPage myShade;
	
	/// <summary>
	/// Static, so this count is shared by every instance of the reaction.
	/// </summary>
	static int alreadyShaded = 0;
	
	protected override void Awake()
	{
		interrupt = false;
		
		if(trigger != ReactionTrigger.ShowHide && trigger != ReactionTrigger.ShowOnly && trigger != ReactionTrigger.HideOnly)
		{
			Debug.LogWarning("It is better to use a UIReactionShade with a bilateral trigger like ReactionTrigger.ShowHide, if you really want to control when to show/hide a shade layer, use a simple page that will be shown/hidden when wanted"); 
		}
		
		base.Awake();
	}
	
	protected override void OnCalled(bool instant, bool onlyFetchTweens = false) 
	{	
		if(shade == null)
		{
			shade = Puppet.instantiate(shadingPage.gameObject).GetComponent<UIPage>();
			shade2 = Puppet.instantiate(shadingPage2.gameObject).GetComponent<UIPage>();
		}
		
		// The shade is chosen once per show and kept until OnUnCalled clears it.
		if(myShade == null)
		{
			if(GameMaster.ingame && alreadyShaded == 0)
			{
				myShade = shade;
			}
			else
			{
				myShade = shade2;
			}
		}
		
		myShade.Show(false, false);
		myShade.transform.position = myItem.transform.position + new Vector3(0, 0, 10);
		
		alreadyShaded++;
	}
	
	protected override void OnUnCalled(bool instant)
	{		
		alreadyShaded--;
		
		if(myShade != null)
		{
			myShade.Hide(instant, false);
			myShade = null;
		}
	}
}
