/*
 * Moves an entity by a per-frame velocity, scaled by its Chronos Timeline when one is present, and
 * turns FakeCollider touches into Attack calls. OnInstantiate, run after Awake, picks the update
 * routine.
 */
using UnityEngine;

[RequireComponent(typeof(Puppet))]
public class BasicSimpleEntity : Base {
	public float vX;
	[HideInInspector]
	public float vY;
	protected Transform myTrans;
	private float lTimeScale;
	
	protected Chronos.Timeline tm;
	
	protected virtual void Awake() {
		myTrans = trans;
		if (time) tm = time;
	}

	/// <summary>
	/// With a Timeline, the entity follows the global clock's time scale and re-reads it whenever
	/// the Puppet raises updateTime.
	/// </summary>
	public virtual void OnInstantiate () {
		if (tm) {
			pup.Listen("updateTime", updateTimeScale);
			updateTimeScale();
			lTimeScale = tm.timeScale = Chronos.GlobalClock.theClock.localTimeScale;
			pup.SetUpdate(update, "mainUpdate");
		}
		else {
			pup.SetUpdate(updateNT, "mainUpdate");
		}
	}
	
	private void updateNT() {
		// Velocity is in units per 60 fps frame: at 30 fps smoothDeltaTime is about 0.0333, so
		// each step moves twice vX.
		myTrans.position += new Vector3(vX*Time.smoothDeltaTime/0.016666f, vY*Time.smoothDeltaTime/0.016666f, 0);
	}
	
	private void updateTimeScale() {
		tm.timeScale = Chronos.GlobalClock.theClock.localTimeScale;
		pup.changeTweenTimeScale(tm.timeScale);
	}
	
	public virtual void update () {
		myTrans.position += new Vector3(vX*Time.smoothDeltaTime/0.016666f, vY*Time.smoothDeltaTime/0.016666f, 0)*tm.timeScale;
	}
	
	/// <summary>
	/// Called by name through SendMessage from FakeCollider; colliders with no Base are reported
	/// with identity none.
	/// </summary>
	protected void OnFakeTriggerEnter2D(FakeCollider other) {
		Base otherBase = null;
		if (other.attachedRigidbody != null) {
			otherBase = other.attachedRigidbody.GetComponent<Base>();
		}
		else {
			otherBase = other.GetComponent<Base>();
		}
		if (otherBase != null) {
			if (IsLegitTouch(other.gameObject.layer, otherBase.colIdentity, other)) {
				Touch(other.gameObject.layer, otherBase.colIdentity, other);
			}
		}
		else if (IsLegitTouch(other.gameObject.layer, "none", other)) {
			Touch(other.gameObject.layer, "none", other);
		}
	}
	
	protected virtual bool IsLegitTouch(int layer, string colIdentity, FakeCollider other) {
		return true;
	}

	protected virtual void Touch(int layer, string colIdentity, FakeCollider other) {
		// Only layer 10 attacks; identity none uses the FakeCollider overload, others the nearest
		// Base up the other's hierarchy.
		if (layer == 10) {
			if (colIdentity == "none") {
				Attack(other);
			}
			else {
				Attack(other.GetComponentInParent<Base>(), colIdentity);
			}
		}
	}
	
	protected virtual void Attack(Base colliding, string colIdentity) {

	}
	
	protected virtual void Attack(FakeCollider other) {
	}
	
	bool _looksStraight = true;
	public virtual bool looksStraight {
		get {
			return _looksStraight;
		}
		set {
			if (value != _looksStraight) {
				_looksStraight = value;
				Vector3 eulers = myTrans.localRotation.eulerAngles;
				// Facing is a y rotation of 0 or 180 degrees, written only when the value changes.
				eulers.y = value ? 0 : 180;
				myTrans.localRotation = Quaternion.Euler(eulers);
			}
		}
	}
}
