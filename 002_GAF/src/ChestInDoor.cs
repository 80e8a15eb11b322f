/*
 * On its first touch, adds a NewChest special event to the player's stats and destroys itself.
 */
using UnityEngine;

public class ChestInDoor : MonoBehaviour {
	
	bool touchedAlready;
	public bool touchMe;
	
	void Touched(){
		if (touchedAlready) return;
		touchedAlready = true;
		
		GameMaster.playerStats.specialEvents.Add(SpecialEvent.NewChest);
		Destroy(gameObject);
	}
	
	void TouchedByChar(){
		Touched();
	}
	
}
