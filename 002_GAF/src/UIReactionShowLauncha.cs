/*
 * Runs a two-tap reveal. When called, it fades a white flash out, shows the hidden object and
 * makes the child button available. The first click flashes to white, swaps in the revealed object
 * and doubles child rotation speeds. The second click flashes again, then shows the WhiteFlash
 * page, hides this page and asks FPI for the next debrief screen.
 */
using DG.Tweening;
using UnityEngine;

public class UIReactionShowLauncha : UIReaction
{
	public tk2dSprite whiteFlash;
	
	public GameObject hiddenGO;
	public GameObject revealedGO;
	
	bool shown = false;
	
	protected override void OnCalled(bool instant, bool onlyFetchTweens = false)
	{
		base.OnCalled(instant, onlyFetchTweens);
		
		AudioController.Play("BB3_SFX_Flash_Sale_Alert");
		
		tween = whiteFlash.DOSpriteColor(new Color(1,1,1,0), 1).OnComplete(()=>
		{			
			whiteFlash.GetComponent<Renderer>().enabled = false;
		});
		
		hiddenGO.SetActive(true);
		revealedGO.SetActive(false);
		
		GetComponentInChildren<UIButton>().available = true;
		
		// Resetting this makes the next click run the reveal branch again.
		shown = false;
	}
	
	public void OnClick()
	{
		if(!shown)
		{		
			whiteFlash.GetComponent<Renderer>().enabled = true;
			
			// The swap happens as the 0.2 s fade to white completes. The fade back out starts
			// after a 0.3 s delay, leaving the screen fully white for 0.1 s.
			whiteFlash.DOSpriteColor(new Color(1,1,1,1), 0.2f).OnComplete(()=>
			{			
				TransitFlash();
			}).SetEase(Ease.OutQuad);
			
			tween = whiteFlash.DOSpriteColor(new Color(1,1,1,0), 1).SetDelay(0.3f).OnComplete(()=>
			{			
				whiteFlash.GetComponent<Renderer>().enabled = false;
			}).SetEase(Ease.InQuad);
			
			shown = true;
		}
		else
		{
			whiteFlash.DOSpriteColor(new Color(1,1,1,1), 0.25f).OnComplete(()=>
			{			
				Finish2();
			}).SetEase(Ease.OutQuad);
		}
	}
	
	void Finish2 ()
	{
		UI.GetPage("WhiteFlash", true).Show(false, true);
		FPI.inst.HideMe(GetComponent<UIPage>());
		FPI.inst.DecideNextDebriefScreen(null);
	}
	
	void TransitFlash()
	{
		AudioController.Play("BB3_SFX_Pinata_Celebration_Chime");
		
		hiddenGO.SetActive(false);
		revealedGO.SetActive(true);
		
		Rotate[] rots = GetComponentsInChildren<Rotate>();
		
		for(int i = rots.Length; i --> 0;)
		{
			rots[i].rotateSpeed *= 2;
		}
	}
}
