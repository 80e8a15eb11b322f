/*
 * Umbrella glide state: the character is launched upward at the start, its fall is damped until
 * the state ends, and it quits on click, on landing, on landing on a gummy while gliding, or after
 * a timed delay.
 */
using UnityEngine;
using htmlflash;

public class MainCharStateGlide : MainCharState {
	private bool gliding;

	public MainCharStateGlide (){

	}

	public override void OnUpdate ()	{
		base.OnUpdate ();
		if(!myChar.stomping){
			// Once the fall passes -23, gliding stays on, and each update keeps 70% of vY (for
			// example -30 becomes -21).
			if(gliding || myChar.vY < -23){
				gliding = true;
				myChar.vY *= 0.7f;
			}
		}
	}

	public override void OnLandOnGummy (BasicEnemy enem)	{
		if(gliding)
			myChar.QuitSpecial();
		base.OnLandOnGummy (enem);
	}

	public override void OnClick (){
		myChar.QuitSpecial();
		base.OnClick ();
	}

	public override void OnLand (){
		myChar.QuitSpecial();
		base.OnLand ();
	}

	public override void OnStart (){
		base.OnStart ();
		myChar.vY = Mathf.Max(myChar.vY, 44);
		// OnFinish cancels this key, so an earlier exit leaves no pending QuitSpecial.
		pup.WaitToDo(this.Finish, 120, "endUmbrella");
	}

	private void Finish(){
		myChar.QuitSpecial();
	}

	public override void OnFinish (){
		base.OnFinish ();
		pup.CancelWaitToDo("endUmbrella");
	}
}
