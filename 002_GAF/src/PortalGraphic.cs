/*
 * Shows a portal whose open state comes from saved Progress. When open, Awake restarts a shared
 * loop sound after a delay and opens the portal. Otherwise it plays a closed animation,
 * deactivates itself and arranges destruction on "BeginBeginGame". Open and Close swap that
 * listener between DestroyMe and OnBeginBeginGame. OnBeginBeginGame installs an update check that
 * sends the game to the saved rift once x drops below zero.
 */
using GAF;
using UnityEngine;

public class PortalGraphic : Base
{
	public MovieClip GAFPortal;
	public GameObject portalMask, portalCam;

	private void Awake()
	{
		if(SaveObject.Get<Progress>().portalOpen)
		{
			GetComponent<Puppet>().WaitToDo(delegate
			{
				// Stops any previous loop before storing the new one, so only one portal loop
				// plays.
				if(GameHelper.instance.portalLoop)
					GameHelper.instance.portalLoop.Stop();
				GameHelper.instance.portalLoop = AudioController.Play("BB3_SFX_Portal_Loop");
			}, 5, null, UpdatePhase.UPDATE);

			Open();
		}
		else
		{
			if(SaveObject.Get<Progress>().portalOpenedOnce)
			{
				GAFPortal.gotoAndPlay("closedSlow");
			}
			else
			{
				GAFPortal.gotoAndPlay("closedFast");
			}
			gameObject.SetActive(false);
			GameMaster.caller.Listen("BeginBeginGame", DestroyMe);
		}

		GameMaster.caller.Listen("openPortal", Open);
		GameMaster.caller.Listen("closePortal", Close);
		FPI.inst.OnCooldown = false;
	}

	void Open()
	{
		GameMaster.caller.CancelListen("BeginBeginGame", DestroyMe);
		GameMaster.caller.Listen("BeginBeginGame", OnBeginBeginGame);
		gameObject.SetActive(true);
		pup.CheckIfActive();
		// Raises rift to at least 1 and sets newRift only the first time.
		if(SaveObject.Get<Progress>().rift < 1)
		{
			SaveObject.Get<Progress>().rift = 1;
			SaveObject.Get<Progress>().newRift = true;
		}
		GAFPortal.gotoAndPlay("opening");
		portalMask.SetActive(true);
		portalCam.SetActive(true);
	}

	void OnBeginBeginGame()
	{
		pup.SetUpdate(updateAgainstPortal, "portalUpdate");
	}

	void updateAgainstPortal()
	{
		if(x < 0)
		{
			ThroughPortal();
		}
	}

	void ThroughPortal()
	{
		// The update is cleared first so the crossing check cannot fire again.
		pup.SetUpdate(null, "portalUpdate");
		Close();
		GameHelper.instance.GotoRift(SaveObject.Get<Progress>().rift);
		Destroy(gameObject);
	}

	public void Close()
	{
		GameMaster.caller.Listen("BeginBeginGame", DestroyMe);
		GameMaster.caller.CancelListen("BeginBeginGame", OnBeginBeginGame);
		GAFPortal.gotoAndPlay("closing");
		portalMask.SetActive(false);
		portalCam.SetActive(false);
	}

	void DestroyMe()
	{
		gameObject.SetActive(true);
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// Removes every listener this class registers; OnDestroy calls it.
	/// </summary>
	void Destroy()
	{
		GameMaster.caller.CancelListen("BeginBeginGame", DestroyMe);
		GameMaster.caller.CancelListen("openPortal", Open);
		GameMaster.caller.CancelListen("closePortal", Close);
		GameMaster.caller.CancelListen("BeginBeginGame", OnBeginBeginGame);
	}

	private void OnDestroy()
	{
		// Both checks guard against the helper or its loop being absent during teardown.
		if(GameHelper.instance != null && GameHelper.instance.portalLoop != null)
		{
			GameHelper.instance.portalLoop.Stop();
		}
		Destroy();
		Destroy(portalMask);
		Destroy(portalCam);
		if(GAFPortal)
		{
			Destroy(GAFPortal.gameObject);
		}
		Destroy(gameObject);
	}
}
