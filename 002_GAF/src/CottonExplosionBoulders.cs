/*
 * Debris boulder thrown forward that bounces off explosion colliders, clamps at floor y = -570 and
 * scrolls left with game speed. OnInstantiate picks a sprite and velocity and installs updateF for
 * gravity. Once vX reaches zero or less, update switches to update2 and update2F, which bounce it
 * along the floor under weaker gravity. It pools itself past x = -2000.
 */
using UnityEngine;

public class CottonExplosionBoulders : BasicSimpleEntity {
	public float vR;
	bool landed;

	private int numBounces;

	public override void update () {
		base.update ();


				int i = UnityParticleExplosion.allColliders.Count;

				while (i-- > 0) {
						Transform col = UnityParticleExplosion.allColliders [i];
						if (col.position.x > -1000) {
								// A collider is hit when the boulder lies behind the surface line
								// placed 60 units along its up vector, which is what a negative
								// dot product means.
								Vector2 dir = ((Vector2)(trans.position - col.up * 60 - col.position)).normalized;
								Vector2 up = new Vector2 (col.up.x, col.up.y).normalized;

								if (Vector2.Dot (dir, up) < 0) {
										HitCollider (up, col.position);
								}
						}
				}
		

		if (y < -570 && vY < 0) y = -570;

		if (vX <= 0) {
			pup.SetUpdate (update2);


			pup.SetUpdate (update2F, "mainUpdate2");
		}

		if (x < -2000) pup.Pool ();
		myTrans.Rotate (new Vector3 (0, 0, vR * time.timeScale));

		transform.Translate (-GameHelper.instance.generalSpeed * GameHelper.timeTimeScale, 0, 0);
		col.CheckCollisions ();
	}

	protected virtual void HitCollider (Vector2 up, Vector3 col) {
		Vector2 v = new Vector2 (vX, vY);
		v = Vector2.Reflect (v, up) * 0.75f;
		// Each axis snaps back in proportion to how much the normal points along it. For up =
		// (0,1), x is kept and y becomes col.y + 60.
		transform.position = new Vector3 (Mathf.Lerp (col.x + up.x * 60, transform.position.x, Mathf.Abs (up.y)), Mathf.Lerp (col.y + up.y * 60, transform.position.y, Mathf.Abs (up.x)), transform.position.z);
		vX *= 0.96f;
		vX -= 8;

		vR--;
		vY = Mathf.Abs (vY) * 0.5f;
		vY += Random.Range (-5, 25);

		// Only the first contact adds the extra leftward kick and spin.
		if (!landed) {
			vX -= 40;
			vY = Mathf.Abs (vY) * 0.5f;
			vR -= 20;
			landed = true;
		}
	}
	

	
	void updateF () {
		if (!landed) {
			vY -= 6 * time.timeScale;

		} else {
			vY -= 2 * time.timeScale;
		}
			
		vX -= GameHelper.instance.generalSpeed * 0.002f * time.timeScale;
		vX -= 0.1f * time.timeScale;
	}
	
	void update2 () {
		vR *= 0.8f;

		if (x < -2000) pup.Pool ();
		
				if (y < -570 && vY < 0) {
						y = -570;
			
						vY = Mathf.Abs (vY) * 0.5f;
						// numBounces starts at 5, so the extra leftward push begins on the sixth
						// floor bounce.
						if (numBounces-- <= 0) {
								vX -= 5;
						}
				}
		
		myTrans.Translate (vX * Time.smoothDeltaTime / 0.016666f, vY * Time.smoothDeltaTime / 0.016666f, 0);
	}

	void update2F () {
		vY -= 1.5f * time.timeScale;
	}
	
	public void GetDestroyed () {
		pup.Pool ();
	}
	
	public override void OnInstantiate () {
		int num = Random.Range (1, 5);
		spr.SetSprite ("cotton_boulder_0" + num.ToString ());
		landed = false;
		col.enabled = false;
		pup.WaitToDo (() => {col.enabled = true;}, 2);
		vX = GameHelper.instance.generalSpeed + Random.Range (35, 65);
		vY = Random.Range (35, 110);
		vR = Random.Range (-4, -2);
		pup.SetUpdate (updateF, "mainUpdate2");


		numBounces = 5;
		base.OnInstantiate ();
	}

	public void dieForNothing () {
		Puppet.instantiate ("MainCharEffects/ExplosionBig", transform.position + new Vector3 (0, 0, -30), null).GetComponent<Explosion>().init2 (1);
		GetDestroyed ();
	}

	protected override void Attack (Base colliding, string colIdentity) {
		if (colliding is BasicEnemy) {
			((BasicEnemy)colliding).getExploded (true, true, true);
		}
		base.Attack (colliding, colIdentity);
	}
}
