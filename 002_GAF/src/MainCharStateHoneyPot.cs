/*
 * Honey-pot state: the character rolls inside a ball that picks up the enemies it hits and the
 * particles it touches, then scatters them all when the state ends. OnStart builds a container,
 * honeyPotParent, holding a child, honeyPot, and moves the character under the container. Each
 * tick, update spins the character, moves the container to the character's position and copies the
 * character's rotation onto honeyPot, so whatever is parented to honeyPot turns with the ball. The
 * first landing starts the countdown to QuitSpecial and a per-tick speed gain. OnFinish undoes the
 * hierarchy, cancels the timers and listeners, flings the contents and destroys the container.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using htmlflash;

public class MainCharStateHoneyPot : MainCharState {
	/// <summary>
	/// Used both as the delay before QuitSpecial after the first landing and as the divisor in
	/// AddSpeedOverTime.
	/// </summary>
	private int powerUpDuration = 320;
	private float vR;
	private int numEnemiesInCollection;
	private FakeCollider circ;
	private Transform honeyPot;
	private Transform honeyPotParent;
	/// <summary>
	/// Ticks of speed gain still owed; OnFinish adds the remainder, so the total gain is
	/// stickyBallHorizontal even if the state ends early or never lands.
	/// </summary>
	private int onIncreaseSpdTimeLeft;
	private bool firstTimeHitGround;
	private bool tweening;
	private bool beginCheckParticles;
	private bool finishing;
	private List<EnemyVictim> allEnemies;
	private List<PhysicalParticle> allParticles;
	private AudioObject aud;
	private GameObject honeyReal;

	public MainCharStateHoneyPot (){
		
	}
	
	public override void OnStart ()	{
		MissionMaster2.Call("startSpecial");
		MissionMaster2.Call("inHunnyPotter");
		AudioController.Play ("BB3_SFX_HoneyPot_Activate");

		allEnemies = new List<EnemyVictim>();
		allParticles = new List<PhysicalParticle>();
		myChar.maybeTooMuchCurrency = true;
		honeyReal = myChar.transform.FindChild("HoneyReal").gameObject;
		honeyReal.gameObject.SetActive(true);

		// Integer Random.Range excludes its maximum, so the starting spin is 2, 3 or 4 degrees per
		// 60 fps frame.
		vR = Random.Range (2, 5);
		finishing = false;
		circ = myChar.GetComponent<FakeCollider> ();
		base.OnStart ();
		onIncreaseSpdTimeLeft = powerUpDuration;
		
		myChar.inNormalState = false;
		myChar.inHoneyPot = true;
		myChar.maybeTooMuchCurrency = true;
		firstTimeHitGround = false;

		myChar.playAnim ("honey", true);
		honeyPot = new GameObject ().transform;
		honeyPotParent = new GameObject ().transform;

		honeyPotParent.parent = myChar.transform.parent;
		honeyPot.parent = honeyPotParent;
		honeyPotParent.transform.position = myChar.transform.position;
		// The character and honeyPot become siblings under honeyPotParent, which update keeps
		// aligned.
		myChar.transform.parent = honeyPotParent;
		pup.SetUpdate (update, "honeyUpdate", UpdatePhase.INSTANT, -6000000);
		GameMaster.caller.Listen ("nextDoor", myChar.QuitSpecial);
		numEnemiesInCollection = 0;
		myChar.groundHeightMod = -25;
		// Called with zero enemies only to set the starting circ.radius: 10 + 5*19 = 105.
		getPositionInCollection ();
		myChar.vY = Mathf.Max(myChar.vY, 32);

		GameHelper.instance.spawnParticles (myChar, "enemies/02_particles/HoneyPotPart", 0, 0, 0, -8);
		Puppet.instantiate ("enemies/02_particles/honeyPartGummy", myChar.transform.position).GetComponent<EnemyVictim>().Start2(false, false, false);
		tweening = false;
		beginCheckParticles = false;
		// Particles are only captured after a 10-tick delay.
		pup.WaitToDo(()=>{
			beginCheckParticles = true;
		}, 10);
	}

	private void update(){

		// Scaling by smoothDeltaTime/0.016666 makes vR degrees per frame at 60 fps; the negative
		// sign spins it clockwise.
		myChar.transform.Rotate (new Vector3 (0, 0, -vR * Time.smoothDeltaTime / 0.016666f));
		honeyPotParent.transform.position = myChar.transform.position;
		honeyPot.transform.rotation = myChar.transform.rotation;
		// Movement applied to the character last tick has just been moved onto the container, so
		// the character sits back at its origin.
		myChar.transform.localPosition = Vector3.zero;

		if (!beginCheckParticles)
			return;
		// The bounce squash from OnLand is removed during the touch test and reparenting, then put
		// back.
		Vector3 tmpScale = honeyPotParent.localScale;
		honeyPotParent.localScale = new Vector3 (1, 1, 1);

		int n = PhysicalParticle.allParticles.Count;
		while (n-->0) {
			PhysicalParticle p = PhysicalParticle.allParticles[n];
			if(circ.TouchesPoint(p.transform.position)){
				// A captured particle stops its own behaviour, rides on honeyPot and is moved one
				// unit along -z.
				p.enabled = false;
				p.transform.parent = honeyPot;
				p.transform.Translate(0,0,-1);
			}
		}
		honeyPotParent.localScale = tmpScale;
		// Extra downward pull each tick once capture has begun.
		myChar.vY -= 1;
	}

	public override void OnClick (){
	}

	public override bool IsAnimOk (string anim){
		return anim == "honey";
	}

	private void OnIncreaseSpd(){
		AddSpeedOverTime (1);
		onIncreaseSpdTimeLeft--;
	}

	public override void receiveVerticalBoost (float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0){
		// Only big or forced boosts get through, and they are halved until OnFinish sets
		// finishing.
		if (isBigBoost || forceBoost) {
			if (!finishing)
				boost *= 0.5f;
			base.receiveVerticalBoost (boost, minBounce, forceBoost, false, bounceAbsorb);
		}
	}

	public override void receiveHorizontalBoost (float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false){
		// Small horizontal boosts are ignored unless forced.
		if (horizontalBoost > 5 || forceBoost)
			base.receiveHorizontalBoost (horizontalBoost, strugglHelpPercent, forceBoost);
	}

	public override void OnCollideWithEnemy (BasicEnemy enem, string colIdentity, bool victimProxy = false){
		// Police, cash and explosive enemies are smashed but not collected; cash and explosive
		// ones start a new special, and all others pay gold.
		if (enem.specialEffect == SpecialEnemyType.police || enem.specialEffect == SpecialEnemyType.cash ||
		    enem.specialEffect == SpecialEnemyType.airCash || enem.specialEffect == SpecialEnemyType.explosive ||
		    enem.specialEffect == SpecialEnemyType.airExplosive) {
			//FAIL!
		} else {
			AddToCollection (enem);
		}
		enem.getSmashed ();

		if(enem.specialEffect == SpecialEnemyType.cash ||
		   enem.specialEffect == SpecialEnemyType.airCash ||
		   enem.specialEffect == SpecialEnemyType.explosive ||
		   enem.specialEffect == SpecialEnemyType.airExplosive){
			myChar.EnterSpecial(enem);
		} else
			myChar.receiveGolds(enem.cashToGive, null, false, false);
	}

	public void AddToCollection(BasicEnemy enem){
		if (enem.isSpecial && !enem.isPolice)
			return; //some enemies can't be added (such as the ones that give coins)
		Transform newEnem; 
		// The victim prefab comes from the enemy, or else a generic ground or flying one.
		if (enem.victimPrefab)
			newEnem = Puppet.instantiate (enem.victimPrefab).transform;
		else if (enem.isGroundEnemy)
			newEnem = Puppet.instantiate ("enemies/03_victims/VictimGroundEnemy").transform;
		else
			newEnem = Puppet.instantiate ("enemies/03_victims/VictimFlyingEnemy").transform;
		EnemyVictim newEnemVictim = newEnem.GetComponent<EnemyVictim> ();


		Vector3 tmpScale = honeyPotParent.localScale;
		honeyPotParent.localScale = new Vector3 (1, 1, 1);

		int n = allEnemies.Count;
		while (n-->0) {
			allEnemies[n].transform.position *= 0.998f;
		}
		
		allEnemies.Add(newEnemVictim);

		newEnem.parent = honeyPot;
		// The slot is computed from the count before the increment below.
		newEnem.localPosition = getPositionInCollection ();
		newEnem.rotation = Quaternion.Euler (0, 0, Random.Range (0, 360));
		
		newEnemVictim.StartInBall(enem);

		numEnemiesInCollection++;
		// The shadow grows 0.05 per collected enemy; with 4 it is 1.8.
		myChar.shadow.updateScale(1.6f + numEnemiesInCollection * 0.05f);
		honeyPotParent.localScale = tmpScale;
	}

	/// <summary>
	/// Reparents an existing victim instead of spawning one; unlike the other overload, it does not
	/// add it to allEnemies.
	/// </summary>
	public void AddToCollection(EnemyVictim enem){
		Transform newEnem = enem.transform;
		
		Vector3 tmpScale = honeyPotParent.localScale;
		honeyPotParent.localScale = new Vector3 (1, 1, 1);

		EnemyVictim[] allEnemies = honeyPot.GetComponentsInChildren<EnemyVictim> ();
		int n = allEnemies.Length;
		while (n-->0) {
			allEnemies[n].transform.position *= 0.998f;
		}
		
		newEnem.parent = honeyPot;
		newEnem.localPosition = getPositionInCollection ();
		newEnem.rotation = Quaternion.Euler (0, 0, Random.Range (0, 360));
		
		newEnem.GetComponent<EnemyVictim>().StartInBall (null);
		
		numEnemiesInCollection++;
		myChar.shadow.updateScale(1.6f + numEnemiesInCollection * 0.05f);
		honeyPotParent.localScale = tmpScale;
	}

	/// <summary>
	/// Places enemies on rings that each hold one more slot than the last; it also sets
	/// circ.radius, which OnLand uses. For 12 enemies: i goes 12 to 7 with 6 slots, the radius is
	/// 10 + 114 + 16.1 = 140.1, and the start point (0, 105) is turned by (7/6 + 1.2) turns, 852
	/// degrees.
	/// </summary>
	private Vector3 getPositionInCollection(){
		int elementsPerCircle = 5;
		float i = numEnemiesInCollection;
		while (i - elementsPerCircle >=  elementsPerCircle + 1) {
			i -= elementsPerCircle;
			elementsPerCircle += 1;
		}
		circ.radius = 10 + elementsPerCircle * 19 + i * 2.3f;


		float iDegree = 2 * Mathf.PI * (((float) i / elementsPerCircle) + elementsPerCircle * 0.2f) * Mathf.Rad2Deg; 
		Vector2 startPoint = new Vector2 (0, 30 + (elementsPerCircle - 3) * 25);
		return rotateVector (startPoint, iDegree);
	}


	/// <summary>
	/// Standard counterclockwise 2D rotation by an angle in degrees.
	/// </summary>
	private Vector2 rotateVector(Vector2 v, float angle){
		float sin = Mathf.Sin(angle*Mathf.Deg2Rad);
		float cos = Mathf.Cos(angle*Mathf.Deg2Rad);
		
		float tx = v.x;
		float ty = v.y;
		v.x = (cos * tx) - (sin * ty);
		v.y = (sin * tx) + (cos * ty);
		return v; 
	}

	public override void OnLand (){
		// Only the first landing starts the countdown; the rolling sound is kept so OnFinish can
		// stop it.
		if (!firstTimeHitGround) {
			aud = AudioController.Play("BB3_SFX_HoneyPot_Rolling");
			pup.WaitToDo(myChar.QuitSpecial, powerUpDuration, "specialEffect");
			// The camera focuses 3 ticks before the quit and unfocuses 17 ticks after that.
			pup.WaitToDo(() => {
				myChar.FocusOnBurrito(1.0f, 0.2f);
				pup.WaitToDo(() => {
					myChar.UnFocusOnBurrito(0.7f, 0.55f, 1.2f);
				}, 17);
			}, powerUpDuration - 3, "specialEffect2");
			pup.SetUpdate(this.OnIncreaseSpd, "IncreaseSpd", UpdatePhase.BEFORE_EVERYTHING, 0);
			firstTimeHitGround = true;
		}

		// The bounce keeps a quarter of the speed, upward: -40 becomes 10.
		myChar.vY = Mathf.Abs (myChar.vY * 0.25f);


		float circ = 2 * Mathf.PI * this.circ.radius;
		float speed = myChar.generalSpeed;

		// The spin that rolling without slipping needs, in degrees per tick, is blended with the
		// current spin: with vR 3 and speedRota 10, vR becomes (27 + 10) * 0.093 = 3.44.
		float speedRota = speed / circ * 360;
		vR = (vR * 9 + speedRota) * 0.093f;

		float tweenForce = Mathf.Min (myChar.vY, 4);

		// A squash needs vY over 10, so tweenForce is always 4 here, giving a scale of (1.08,
		// 0.926) that eases back to 1.
		if (!tweening && myChar.vY > 10) {
			float value = 1 + tweenForce * 0.02f;
			honeyPotParent.localScale = new Vector3(value, 1 / value,1 );
			tweening = true;
			pup.Tween("bounceHoneyPot", honeyPotParent.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack, 6));
		}
		// Each landing restarts this keyed 5-tick wait, so landings close together cannot
		// retrigger the squash.
		pup.WaitToDo (()=>{
			tweening = false;
		}, 5, "noTween");




	}

	public override void OnFinish (){
		base.OnFinish ();
		MissionMaster2.Call("specialFinished");
		MissionMaster2.Call("outHunnyPotter");
		honeyReal.gameObject.SetActive(false);
		// The character is detached before the container is destroyed below, so it is not
		// destroyed with it.
		myChar.transform.parent = null;
		myChar.transform.localScale = new Vector3 (1, 1, 1);

		GameMaster.caller.CancelListen ("nextDoor", myChar.QuitSpecial);
		pup.SetUpdate(null, "honeyUpdate");
		pup.SetUpdate(null, "IncreaseSpd");
		myChar.inHoneyPot = false;
		myChar.fallStomping = false;
		myChar.hurted = false;
		myChar.inHoneyPot = false;
		myChar.transform.rotation = new Quaternion (0, 0, 0, 0);
		// From here on, this state's receiveVerticalBoost stops halving boosts.
		finishing = true;
		myChar.maybeTooMuchCurrency = false;
		myChar.midExplosion ();
		myChar.ZoomTo (0.7f, 0.55f, 1.2f);
		myChar.receiveVerticalBoost (GummyStats.stickyBallVertical, Random.Range (34, 37), true, true);

		if (aud != null) {
			aud.Stop();
		}


		// Victims and particles are detached before honeyPotParent is destroyed.
		SendEverythingFlying ();
		pup.CancelWaitToDo ("specialEffect2");
		pup.CancelWaitToDo ("specialEffect");
		// Adds the speed for ticks that never ran.
		AddSpeedOverTime (onIncreaseSpdTimeLeft);
		myChar.receiveHorizontalBoost (0.15f * GummyStats.stickyBallHorizontal, 0.25f, true);
		Object.Destroy (honeyPotParent.gameObject);
		
		
	}

	private void AddSpeedOverTime(int nbFrame){
		// Each tick adds 1/powerUpDuration of stickyBallHorizontal.
		myChar.generalSpeed += GummyStats.stickyBallHorizontal * nbFrame / powerUpDuration;
	}

	private void SendEverythingFlying(){
		AudioController.Play ("BB3_SFX_HoneyPot_Explosion");
		EnemyVictim[] allEnemies = honeyPot.GetComponentsInChildren<EnemyVictim> ();
		int n = allEnemies.Length;
		while (n-->0) {
			allEnemies[n].transform.parent = null;
			allEnemies[n].SendFlying ();
		}
		PhysicalParticle[] allParticles = honeyPot.GetComponentsInChildren<PhysicalParticle> ();

		n = allParticles.Length;
		while (n-->0) {
			allParticles[n].Restart ();
			allParticles[n].enabled = true;
			// Particles fly out 5 to 19 faster than the general speed and 20 to 39 upward.
			allParticles[n].vX = GameHelper.instance.generalSpeed + Random.Range (5, 20); 
			allParticles[n].vY = Random.Range (20, 40);
		}
	}


	public override void OnDoor (){
		myChar.receiveVerticalBoost (GummyStats.barrelVertical * 0.22f, Random.Range (22, 25), false, true);
		myChar.receiveHorizontalBoost (GummyStats.barrelHorizontal * 0.33f, 0.5f, true);
		base.OnDoor ();
	}
}
