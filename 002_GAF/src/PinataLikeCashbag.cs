/*
 * A pinata-style cash bag that plays a popup sound and shows a "power" overlay when KongStats.sp
 * is set. When popped, it turns black, bursts into particles and shrinks away. It then spawns a
 * Pinata fairy in its place and returns to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class PinataLikeCashbag : CashBag
{
	protected override void OnInstantiate ()
	{
		base.OnInstantiate ();
		AudioController.Play("BB3_SFX_Piniata_Popup");
		if(SaveObject.Get<KongStats>().sp)
			transform.FindChild("power").GetComponent<Renderer>().enabled = true;
		else
			transform.FindChild("power").GetComponent<Renderer>().enabled = false;
	}

	protected override void PopMe2()
	{
		transform.localScale = new Vector3(1,1,1);
		spr.color = new Color(0,0,0,1);

		// Shrinking to 0.25 after a 0.2 s delay ends in PopMe3, which spawns the fairy.
		pup.Tween("ScaleDown",trans.DOScale(new Vector3(0.25f,0.25f,1f),0.25f).SetEase(Ease.InBack,5).OnComplete(PopMe3).SetDelay(0.2f));


		GameHelper.instance.spawnParticles(transform,"enemies/02_particles/PinataParticle");

		// After 80 ticks the bag stops answering "aBagThere". If no other bag answers, the level
		// is allowed to finish.
		GameMaster.allPlaysPuppet.WaitToDo(delegate{
			GameMaster.caller.CancelListenEcho("aBagThere",onBagThere);
			if(!GameMaster.caller.Echo("aBagThere"))
			{
				GameHelper.instance.canFinish = true;
				GameMaster.caller.Call("canFinish");
			}
		},80);
	}

	protected void PopMe3()
	{
		Puppet.instantiate("fairies/Pinata",transform.position + new Vector3(0,0,1));

		poolMe();
	}
}
