/*
 * A diamond pickup that flies to a point under the camera, pops, pays out and then homes in on the
 * main character. Go parents it to the camera, moves and spins it into place, tints and shrinks
 * it, and sets doNotDie. That tween ends in PopMe, which waits before calling PopMe2. PopMe2 shows
 * the total in a popup and, if isImportant, starts continueToPop, which pays one diamond every two
 * time units while the spin speeds up. stopRotation then brings the spin to a stop, and after
 * another wait gotoChar flies the diamond to the character, where PopMe4FinalExplosion finishes
 * it.
 */
using UnityEngine;
using DG.Tweening;

public class WormDiamond : CashBag {
	
	public bool isImportant = false;
	
	public int numDiamonds;
	
	float vR, leaveIt, vT;
	
	protected override void PopMe()
	{
		AudioController.Play("BB3_SFX_Worm_Big_Reward");
		
		pup.WaitToDo(PopMe2, 10, "pop", UpdatePhase.before);
	}
	
	void continueToPop() 
	{
		// vR starts at -16 in PopMe2 and drops by 0.6 per time unit, so the spin accelerates.
		vR -= 0.6f * time.timeScale;
		trans.Rotate(new Vector3(0,0,vR * time.timeScale));
		
		leaveIt -= time.timeScale;
		if(leaveIt > 0) { return; }
		
		leaveIt = 2;
		
		// Post-decrement: with numDiamonds 3, payouts happen at 3, 2 and 1, the check at 0 ends
		// the loop, and the field is left at -1.
		if(numDiamonds -- > 0)
		{
			MainChar.instance.receiveGolds(GummyStats.moleCash, trans, true, true);
		}
		else
		{
			pup.SetUpdate(stopRotation, "pop2");
		}
	}
	
	void stopRotation()
	{
		vR += 1.5f * time.timeScale;
		trans.Rotate(new Vector3(0,0,vR * time.timeScale));
		
		// vR climbs by 1.5 per time unit, so starting from about -30 it reaches 0 after about 20
		// units.
		if(vR >= 0)
		{
			pup.CancelUpdate("pop2");
			pup.WaitToDo(PopMe3Completed, 5, "WaitTillBoom", UpdatePhase.before);
		}
	}
	
	void gotoChar()
	{
		var pos = MainChar.instance.transform.position;
		Vector3 myPos = trans.position;
		
		float dy = pos.y - myPos.y;
		float dx = pos.x - myPos.x;
		
		float dm = Mathf.Sqrt(dx * dx + dy * dy);
		
		float angle = Mathf.Atan2(dy, dx);
		
		// The speed follows vT*1.3+1.3: 1.3, 2.99, 5.19 and so on. It is capped at the remaining
		// distance, so the diamond never overshoots.
		vT *= 1.3f;
		vT += 1.3f;
		
		vT = Mathf.Min(dm, vT);
		
		myPos.x += Mathf.Cos(angle) * vT;
		myPos.y += Mathf.Sin(angle) * vT;
		
		trans.position = myPos;
		
		if(dm < 50)
		{
			PopMe4FinalExplosion();
		}
	}
	
	protected override void PopMe2()
	{
		// Computed before continueToPop counts numDiamonds down, so the popup shows the full
		// total.
		money = GummyStats.moleCash * numDiamonds;
		
		GameObject popo = Puppet.instantiate("MainCharEffects/popup", trans.position + new Vector3(0,0,-100), null);
		popo.transform.parent = trans.parent;
		popo.GetComponent<Popup>().text = UI.spacify((int)money);
		
		spr.color = new Color(0,0,0,1);
		
		vT = 0;
		vR = -16;
		
		pup.Tween("pop", trans.DOScale(new Vector3(1,1,1), 0.15f).SetEase(Ease.OutBack, 14.6f));
		
		if(isImportant)
		{
			pup.SetUpdate(continueToPop, "pop2");
		}
	}
	
	void PopMe3Completed()
	{
		pup.SetUpdate(gotoChar, "pop2");
	}
	
	void PopMe4FinalExplosion()
	{
		GameMaster.caller.Call("goldenMolePop");
		
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/DiamondPart", 0, 0, 0, 82, false, 0);
		
		pup.Pool();
		
		// Clears the flag that Go set.
		MainChar.instance.doNotDie = false;
		
		GameMaster.caller.CancelListenEcho("aBagThere", onBagThere);
		
		// Finishing is allowed only if no listener echoes that another bag is still present.
		if(!GameMaster.caller.Echo("aBagThere"))
		{
			GameHelper.instance.canFinish = true;
			GameMaster.caller.Call("canFinish");
		}
		
		MissionMaster2.Call("diamondBlast");
	}
	
	public override void Go()
	{
		trans.parent = GameHelper.instance.camera.transform;
		
		Vector3 pos2 = (Vector3)posToGo;
		
		pos2.z = 300;

		pup.Tween("WhiteFlash",
			spr.DOSpriteColor(new Color(0.7f,0.7f,0.7f,1), 0.3f).SetEase(Ease.OutQuad).SetDelay(0.65f),
			trans.DOScale(new Vector3(0.7f,0.7f,1), 0.3f).SetEase(Ease.OutQuad).SetDelay(0.65f).OnComplete(PopMe)
		);
		
		pup.Tween("MoveCenter",
			trans.DOLocalMove(pos2, 0.7f, false).SetEase(Ease.OutBack, 2.1f),
			trans.DORotate(new Vector3(0,0,-360), 0.7f, RotateMode.FastBeyond360)
		);
		
		MainChar.instance.doNotDie = true;
	}
}
