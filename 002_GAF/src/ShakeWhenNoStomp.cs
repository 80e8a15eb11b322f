/*
 * Reacts to a global badStomp broadcast by shocking this object's Shaker and playing a sound, but
 * only while the PucksCollection child is active. An endGameplay broadcast unlocks the collection.
 */
using UnityEngine;

public class ShakeWhenNoStomp : MonoBehaviour {

	Shaker sh;
	PucksCollection col;
	Puppet pup;

	int curNumFlash;
	int numFlash=2;
	void Awake () {
		Master.caller.Listen("badStomp",shakeMeToday);
		Master.caller.Listen("endGameplay",onEndGameplay);
		sh=GetComponent<Shaker>();
		col=GetComponentInChildren<PucksCollection>();
		pup=GetComponent<Puppet>();

	}

	void onEndGameplay(){
		col.locked=false;
	}

	void shakeMeToday(){
		if (!col.gameObject.activeInHierarchy){
			return;
		}
		curNumFlash=numFlash;
		sh.Shock(.5f,new Vector2(30,30),16,.4f);
		AudioController.Play("meterEmpty");
	}

	/// <summary>
	/// Each call decrements curNumFlash. While it stays positive, the collection is locked at 1,
	/// then after 10 waits stompPoints is restored and the method recurses. So numFlash 2 yields
	/// one flash.
	/// </summary>
	void FlashPhase(){
		if (--curNumFlash>0){
			col.val=1;
			pup.WaitToDo(()=>{
				col.locked=false;
				col.val=MainChar.instance.stompPoints;
				FlashPhase();
			},10,"phase2");
			col.locked=true;
			return;
		}
		else{
			col.val=MainChar.instance.stompPoints;
			col.locked=false;
		}
	}
}
