/*
 * A KO overlay reached through a static instance. Awake registers the instance, schedules it to
 * move under the camera and then deactivates it. Show activates it, flashes, sweeps a white strip
 * off to the left and unclips the KO sprite, then schedules Hide. Hide sweeps the strip back,
 * deactivates the KO sprite's parent when the strip reaches -115, and destroys the object after a
 * second sweep.
 */
using UnityEngine;
using DG.Tweening;

public class koScreen : MonoBehaviour
{
	public static koScreen inst;
	
	Puppet pup;
	
	tk2dClippedSprite koWhite;
	Transform whiteFlash;
	
    void Awake()
    {
		pup = GetComponent<Puppet>();
		
		inst = this;
		
		whiteFlash = transform.FindChild("skew1");
		koWhite = GetComponentInChildren<tk2dClippedSprite>();
		
		PuppetMaster.WaitToDo(Start, 3);
		
		gameObject.SetActive(false);
    }
	
	void Start ()
	{
		transform.parent = Cameraman.inst.transform;
		transform.localPosition = new Vector3(0, 0, 1011);
	}
	
	public void Show ()
	{
		gameObject.SetActive(true);
		
		FPI.inst.Flash();
		
		whiteFlash.localPosition = new Vector3(-115,0,-10);
		
		whiteFlash.DOLocalMoveX(-5000, 0.08f).SetEase(Ease.Linear).SetDelay(0.18f);
		
		koWhite.DOClipRight(0, 0.06f).SetDelay(0.2f);
		
		// The delay runs on the allPlays puppet, because this object may be destroyed before it
		// ends.
		GameMaster.allPlaysPuppet.WaitToDo(Hide, 8, null, UpdatePhase.before);
	}
	
	void Hide ()
	{
		whiteFlash.gameObject.SetActive(true);
		
		whiteFlash.localPosition = new Vector3(5000,0,-10);
		
		whiteFlash.DOLocalMoveX(-115, 0.1f).SetEase(Ease.Linear).OnComplete(()=>
		{
			koWhite.transform.parent.gameObject.SetActive(false);
		});
		
		// The 0.1 s delay starts this sweep just as the returning sweep ends.
		whiteFlash.DOLocalMoveX(-5000, 0.1f).SetEase(Ease.Linear).SetDelay(0.1f).OnComplete(()=>
		{
			DestroyMe();
		});
	}
	
	public void DestroyMe()
	{ 
		DestroyImmediate(gameObject);
	}
	
	void OnDestroy()
	{
		// Clears the static so inst never points at a destroyed screen.
		inst = null;
	}
}
