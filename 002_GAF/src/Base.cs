/*
 * Shared base behaviour that lazily finds and caches sibling or child components on first access,
 * offers per-axis world and local position shortcuts, and skips replaying an animation that is
 * already running. Subclasses use the cached getters instead of calling GetComponent repeatedly.
 */
using UnityEngine;

public class Base : MonoBehaviour {
	private Puppet _pup;
	protected Puppet pup {
		get {
			// Looks up Puppet only while the cache is null, so a missing component is searched for
			// again on every access.
			if (_pup == null) _pup = GetComponent<Puppet>();
			return _pup;
		}
	}
	
	private Transform _trans;
	protected Transform trans {
		get {
			if (_trans == null) _trans = GetComponent<Transform>();
			return _trans;
		}
	}
	
	private FakeCollider _col;
	public FakeCollider col {
		get {
			if (_col == null) _col = GetComponent<FakeCollider>();
			return _col;
		}
	}
	
	private Rigidbody2D _rig;
	public Rigidbody2D rig {
		get {
			if (_rig == null) _rig = GetComponent<Rigidbody2D>();
			return _rig;
		}
	}
	
	private Renderer _rend;
	protected Renderer rend {
		get {
			if (_rend == null) _rend = GetComponentInChildren<Renderer>();
			return _rend;
		}
	}
	
	private tk2dSpriteAnimator _anim;
	protected tk2dSpriteAnimator anim {
		get {
			if (_anim == null) _anim = GetComponentInChildren<tk2dSpriteAnimator>();
			return _anim;
		}
	}
	
	private tk2dSprite _spr;
	protected tk2dSprite spr {
		get {
			if (_spr == null) _spr = GetComponentInChildren<tk2dSprite>();
			return _spr;
		}
	}
	
	private Transform _sprTrans;
	protected Transform sprTrans {
		get {
			// Assumes a tk2dSprite exists on this object or its children; the transform is taken
			// from that sprite's object.
			if (_sprTrans == null) _sprTrans = GetComponentInChildren<tk2dSprite>().GetComponent<Transform>();
			return _sprTrans;
		}
	}
	
	protected string currentAnim;
	
	public string colIdentity = "basic";
	
	/// <summary>
	/// Skips replay and returns false when the name matches the last one started here, unless
	/// playAnyway is set.
	/// </summary>
	public virtual bool playAnim(string animation, bool playAnyway = false) {
		if (currentAnim == animation && playAnyway == false) return false;
		currentAnim = animation;
		anim.Play(animation);
		return true;
	}
	
	#region Trans Shortcuts
	public float localX {
		get {
			return transform.localPosition.x;
		}
		
		set {
			// Vector3 is a struct, so each axis setter copies the position, edits one field and
			// writes it back.
			Vector3 localPos = transform.localPosition;
			
			localPos.x = value;
			
			transform.localPosition = localPos;
		}
	}
	
	public float x {
		get {
			return transform.position.x;
		}
		
		set {
			Vector3 pos = transform.position;
			
			pos.x = value;
			
			transform.position = pos;
		}
	}
	
	public float localY {
		get {
			return transform.localPosition.y;
		}
		
		set {
			Vector3 localPos = transform.localPosition;
			
			localPos.y = value;
			
			transform.localPosition = localPos;
		}
	}
	
	public float y {
		get {
			return transform.position.y;
		}
		
		set {
			Vector3 pos = transform.position;
			
			pos.y = value;
			
			transform.position = pos;
		}
	}
	
	public float localZ {
		get {
			return transform.localPosition.z;
		}
		
		set {
			Vector3 localPos = transform.localPosition;
			
			localPos.z = value;
			
			transform.localPosition = localPos;
		}
	}
	
	public float z {
		get {
			return transform.position.z;
		}
		
		set {
			Vector3 pos = transform.position;
			
			pos.z = value;
			
			transform.position = pos;
		}
	}
	#endregion
	
	#region Time Stuff
	private Chronos.Timeline _time;
	public Chronos.Timeline time {
		get {
			// Comparing a Unity object to false uses its implicit bool conversion, so the lookup
			// reruns while the Timeline is absent or destroyed.
			if (_time == false) _time = GetComponent<Chronos.Timeline>();
			return _time;
		}
	}
	#endregion
	
	#region Misc Stuff
	/// <summary>
	/// Angle is in degrees, converted by pi/180; rotation is counterclockwise, so (1, 0) at 90
	/// gives about (0, 1).
	/// </summary>
	public Vector2 rotateVector(Vector2 v, float angle) {
		float sa = Mathf.Sin(angle * 0.01745329251f);
    		float ca = Mathf.Cos(angle * 0.01745329251f);
    		float x = v.x, y = v.y;
    		v.x = ca * x - sa * y;
    		v.y = sa * x + ca * y;
		return v;
	}
	#endregion
}
