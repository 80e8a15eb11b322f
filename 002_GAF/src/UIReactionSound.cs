/*
 * Plays the named sound through AudioController whenever the reaction is called.
 */
using UnityEngine;

public class UIReactionSound : UIReaction 
{
	public string sound;

	protected override void OnCalled(bool instant, bool onlyFetchTweens = false) 
	{		
		AudioController.Play(sound);
	}
}
