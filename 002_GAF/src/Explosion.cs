/*
 * A blast entity. init2 gathers the enemies its FakeCollider overlaps and kills other overlapped
 * victims, then resolves them at once in endExplosion, paying gold, stomp and boosts to the main
 * character. It also shocks GameHelper's shaker by distance. Cotton blasts re-resolve every update
 * instead. The blast drifts with the world scroll and pools itself past x -2000 or when its
 * animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : BasicSimpleEntity {
	public bool isStompExplosion=true;
	public bool isFallStompExplosion;
	public float modifShake=1;
	/// <summary>
	/// Shared by every explosion. It is filled in init2 and emptied at the end of endExplosion, so
	/// it holds only the current blast's enemies.
	/// </summary>
	static public List<BasicEnemy> enemsTouched = new List<BasicEnemy>();
	public Vector2 shakeParam;
	public bool isCottonExplosion;
	
	FakeCollider insta;
	bool sustain;
	public bool onDoor;
	
	protected override void Awake ()
	{
		insta=GetComponent<FakeCollider>();

		base.Awake ();
		// With no explicit shake set, the collider radius decides it: radius 100 gives (100,150).
		if (shakeParam == Vector2.zero && (Object)insta != null)
		{
			shakeParam=new Vector2(insta.radius,insta.radius*1.5f);
		}
		colIdentity="explosion";
		if (anim != null)
		{
			anim.AnimationCompleted=FinishedExplosion;
			anim.Play();
		}
	}
	private void FinishedExplosion(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
		pup.Pool();
		onDoor=false;
	}

	public override void OnInstantiate ()
	{
		onDoor=false;
		base.OnInstantiate ();
	}
	
	public void init2(float modifShake2=1)
	{
		sustain=false;
		// Vulnerable enemies not yet listed are collected. Any other overlapped object with an
		// EnemyVictim parent is killed directly, including invincible or already listed enemies.
		List<FakeCollider> htList = insta.GetCollisionList();
		int c = htList.Count;
		while (--c>-1)
		{
			BasicEnemy devList = htList[c].GetComponent<BasicEnemy>();

			if (devList!=null && !devList.invincible && !enemsTouched.Contains(devList))
			{
				enemsTouched.Add(devList);
			}else{
				EnemyVictim ev=htList[c].GetComponentInParent<EnemyVictim>();
				if (ev!=null)
				{
					ev.die(false,true,false);
				}
			}
		}

		// On a door the blast stays put; otherwise it starts slightly faster than the world.
		if (!onDoor) vX = GameHelper.instance.generalSpeed+1.5f;
		else vX=0;
		
		endExplosion();
		// Shake strength falls linearly with distance to the character: 0 units gives 1, 100 gives
		// 0.75, and 400 or more gives 0, which means no shake.
		float r=1-Mathf.Clamp01( (((Vector2)MainChar.instance.transform.position-(Vector2)transform.position).magnitude/400) );

		if (r>0 && !isCottonExplosion) GameHelper.instance.shaker.Shock(0.3f,shakeParam*r*1.2f*modifShake*modifShake2,16,.1f);

		if (anim)
		{
			anim.Play();
		}
		if (isCottonExplosion)
		{
			// Cotton blasts re-run endExplosion every update with sustain set, exploding whatever
			// enemsTouched holds at that moment.
			sustain=true;
			pup.SetUpdate(endExplosion,"endExplosion");
		}
	}
	



	public override void update ()
	{
		try {
			
			
			vX*=.995f;
			if (!onDoor)
				vX-=.05f;
			else vX=0;
			vX=Mathf.Min(vX,GameHelper.instance.generalSpeed+2);
			if (x<-2000f)
			{
				pup.Pool();
			}
			transform.Translate(-GameHelper.instance.generalSpeed*GameHelper.timeTimeScale,0,0);
		}catch(System.Exception) {
			Destroy(gameObject);
		}
		base.update ();
		
	}
	
	private void endExplosion()
	{
		float percentDown=0;
		float bonusStomp=0;
		bool near=(transform.position-MainChar.instance.transform.position).magnitude<200;
		// Stomp payout skips hooked or dead enemies. It takes the largest bounce and the largest
		// non-police horizontal boost, and sums cash and stomp. Police effects are queued only
		// while fall stomping.
		if (isStompExplosion)
		{
			float bS=0;
			float vB=0;
			bool hadExplosive=false;
			for (int i=enemsTouched.Count-1;i>=0;i--)
			{
				if (enemsTouched[i].hooked || enemsTouched[i].isDead) continue;
				
				bS=Mathf.Max(bS,enemsTouched[i].bounceBoostToGive);
				if (!hadExplosive && enemsTouched[i] as EnemyExploder) hadExplosive=true;
				if (!enemsTouched[i].isPolice)
				vB=Mathf.Max(vB,enemsTouched[i].horizontalBoostToGive);
				percentDown+=enemsTouched[i].cashToGive;
				bonusStomp+=enemsTouched[i].stompToGive;
				
				enemsTouched[i].getExploded(isCottonExplosion,false,false);
				if (enemsTouched[i].specialEffect!=SpecialEnemyType.none){
					if (MainChar.instance.fallStomping || enemsTouched[i].specialEffect != SpecialEnemyType.police) MainChar.instance.QueueSpecialEffect(enemsTouched[i]);
				}
			}
			// The vertical bounce is skipped entirely if any touched enemy was an exploder.
			if (bS!=0 && !hadExplosive) MainChar.instance.receiveVerticalBoost(bS,18,hadExplosive);
			// Stomps pay 75% of the cash, so 40 becomes 30.
			if(percentDown>0) MainChar.instance.receiveGolds(percentDown*.75f);
			MainChar.instance.receiveHorizontalBoost(vB,.5f,false);
			MainChar.instance.receiveStompBoost(bonusStomp);
		}else{
			
			// Plain blasts explode every live enemy but pay out only within 200 units of the
			// character. Cotton blasts pay nothing, yet still queue cash, explosive and
			// good-police effects.
			for (int i=enemsTouched.Count-1;i>=0;i--)
			{
				if (enemsTouched[i].isDead) continue;
			
				enemsTouched[i].getExploded(isCottonExplosion,sustain,false);
				if (near || isCottonExplosion){
					
					if (!isCottonExplosion){
					percentDown+=enemsTouched[i].cashToGive;
					bonusStomp+=enemsTouched[i].stompToGive;
					}
					if (enemsTouched[i].specialEffect == SpecialEnemyType.cash 
						|| enemsTouched[i].specialEffect == SpecialEnemyType.airCash 
						|| enemsTouched[i].specialEffect == SpecialEnemyType.explosive 
						|| enemsTouched[i].specialEffect == SpecialEnemyType.airExplosive
					|| enemsTouched[i].specialEffect == SpecialEnemyType.goodPolice){
						MainChar.instance.QueueSpecialEffect(enemsTouched[i]);
					}
				}
			}
			if (!isCottonExplosion){
				if (bonusStomp>0) MainChar.instance.receiveStompBoost(bonusStomp);
				if (percentDown>0) MainChar.instance.receiveGolds(percentDown);
			}
		}

		enemsTouched.Clear();
	}

	static internal void resetEnemsTouched()
	{
		enemsTouched.Clear();
	}
}
