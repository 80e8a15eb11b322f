/*
 * Gives cash the first time its item is touched, by the character or by a nested carve. The bag's
 * amount depends on the step when riftLevel is 0, and on riftLevel times the multiplier otherwise.
 * It then spawns a soft explosion, carves the cake within 160 of itself through the current
 * manager, and destroys itself.
 */
using UnityEngine;

public class CashInDoor : MonoBehaviour {
	
	bool touchedAlready;
	public bool touchMe;
	int rl;
	
	int cashRift1 = 800 * 1000;
	int cashRift2 = 3500 * 1000;
	int cashRift3 = 15000 * 1000;
	int cashRift4 = 55000 * 1000;
	
	void Awake(){
		// Read once when the item is made, so the amount follows the step it spawned in.
		rl = GameHelper.instance.currentStep;
	}
	
	void Touched(){
		// Guards against a second reward before Destroy takes effect.
		if (touchedAlready) return;
		touchedAlready = true;
		if (GameHelper.instance.riftLevel == 0) {
			// Steps outside 0 to 4 spawn no bag.
			switch(rl){
				case 0:
					receiveCashBagDoor(transform, 250);
				break;
				case 1:
					receiveCashBagDoor(transform, 1300);
				break;
				case 2:
					receiveCashBagDoor(transform, 8000);
				break;
				case 3:
					receiveCashBagDoor(transform, 40000);
				break;
				case 4:
					receiveCashBagDoor(transform, 200000);
				break;
			}
		}else{
			// Example: a product of 14 passes every tier and gives 55,000,000 + 2 × 500,000 =
			// 56,000,000.
			if (GameHelper.instance.riftLevel*GameHelper.riftLevelMultiplier <= 3)
				receiveCashBagDoor(transform, cashRift1);
			else if (GameHelper.instance.riftLevel*GameHelper.riftLevelMultiplier <= 6)
				receiveCashBagDoor(transform, cashRift2);
			else if (GameHelper.instance.riftLevel*GameHelper.riftLevelMultiplier <= 9)
				receiveCashBagDoor(transform, cashRift3);
			else if (GameHelper.instance.riftLevel*GameHelper.riftLevelMultiplier <= 12)
				receiveCashBagDoor(transform, cashRift4);
			else receiveCashBagDoor(transform, cashRift4 + (GameHelper.instance.riftLevel*GameHelper.riftLevelMultiplier-12)*500*1000);
		}
		
		Puppet.instantiate("MainCharEffects/ExplosionSoft",transform.position + new Vector3(0,0,-30)).GetComponent<Explosion>().init2(1);
		
		CakePartManager.currentManager.VerifyDistanceSections(transform.position,160);
		
		Destroy(gameObject);
	}
	
	void TouchedByChar(){
		Touched();
	}
	
	void receiveCashBagDoor(Transform trans, float money){
		CashBag a = Puppet.instantiate("MainCharEffects/CashBagDoor", trans.position).GetComponent<CashBag>();
		a.money = money;
	}
	
}
