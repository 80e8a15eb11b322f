using UnityEngine;
using System.Collections.Generic;

public class FakeCollider : MonoBehaviour {
	public static List<FakeCollider> allCols = new List<FakeCollider>();
	public Vector2 offset;
	public float radius;
	public Vector2 position {
		get {
			return transform.TransformPoint(offset);
		}
	}
	public Transform attachedRigidbody;

	void Awake() {
		if (attachedRigidbody == null) attachedRigidbody = transform;
	}

	void OnEnable() {
		allCols.Add(this);
	}

	void OnDisable() {
		allCols.Remove(this);
	}

	/// <summary>
	/// Walks the list backwards and rechecks the bound each step, because a SendMessage handler may
	/// disable colliders and shrink the list.
	/// </summary>
	public void CheckCollisions() {
		if (!enabled) return;
		int i = allCols.Count;
		Vector2 pos = position;
		while (i-- > 0) {
			if (i < allCols.Count) {
				FakeCollider obj = allCols[i];
				Vector2 dif = obj.position - pos;
				float dist = (radius + obj.radius);
				// The signed x and y tests only cheaply reject colliders far to the right or
				// above; the squared-distance test decides, so radii 1 and 2 overlap under
				// distance 3.
				if (dif.x < dist && dif.y < dist && obj != this && dif.sqrMagnitude < dist*dist) {
					attachedRigidbody.SendMessage("OnFakeTriggerEnter2D", obj);
				}
			}
		}
	}

	void OnDrawGizmos() {
		if (enabled) {
			Gizmos.color = new Color(.1f, 1, .2f, .5f);
			Gizmos.DrawWireSphere(position, radius);
		}
	}

	public List<FakeCollider> GetCollisionList() {
		List<FakeCollider> list = new List<FakeCollider>();
		if (!enabled) return list;
		int i = allCols.Count;
		Vector2 pos = position;
		while (i-- > 0) {
			FakeCollider obj = allCols[i];
			Vector2 dif = obj.position - pos;
			float dist = (radius + obj.radius);
			if (dif.x < dist && dif.y < dist && obj != this && dif.sqrMagnitude < dist*dist) {
				list.Add(obj);
			}
		}
		return list;
	}

	/// <summary>
	/// Reports every other collider whose x is not more than the summed radii to the left, with no
	/// vertical test; the index is clamped because handlers may shrink the list.
	/// </summary>
	public void checkIfAtMyRight() {
		if (!enabled) return;
		int i = allCols.Count;
		Vector2 pos = position;
		while (i-- > 0) {
			i = Mathf.Min(i, allCols.Count-1);
			FakeCollider obj = allCols[i];
			if (obj != this) {
				if (obj.position.x-pos.x > -radius-obj.radius) {
					attachedRigidbody.SendMessage("OnFakeTriggerEnter2D", obj);
				}
			}
		}
	}
	
	public static List<FakeCollider> GetAllInZone(Vector3 center, Vector3 size) {
		List<FakeCollider> list = new List<FakeCollider>();
		int i = allCols.Count;
		Bounds bounds = new Bounds(center, size);
		while (i-- > 0) {
			FakeCollider obj = allCols[i];
			if (bounds.Contains(obj.position) && obj.enabled) {
				list.Add(obj);
			}
		}
		return list;
	}
	
	public static List<FakeCollider> GetAllInCustomCoords(Vector2 startLeft, Vector2 endLeft, Vector2 startRight, Vector2 endRight) {
		List<FakeCollider> list = new List<FakeCollider>();
		Vector2 leftNormal = (endLeft-startLeft).normalized;
		Vector2 rightNormal = (endRight-startRight).normalized;
		
		// The four points' bounding box narrows candidates first, then each is tested against the
		// left or right edge by comparing the x of unit direction vectors.
		Vector3 min = Vector3.Min(Vector3.Min(Vector3.Min(startLeft, endLeft), startRight), endRight);
		Vector3 max = Vector3.Max(Vector3.Max(Vector3.Max(startLeft, endLeft), startRight), endRight);
		
		List<FakeCollider> allCols = GetAllInZone((min+max)*.5f, max-min);
		int i = allCols.Count;
		while (i-- > 0) {
			FakeCollider col = allCols[i];
			
			Vector2 normal;
			// Colliders right of both left-edge points are judged against the right edge; all
			// others against the left edge.
			if (col.position.x > startLeft.x) {
				if (col.position.x > endLeft.x) {
					normal = (col.position-startRight).normalized;
					if (normal.x < rightNormal.x) {
						list.Add(col);
					}
					continue;
				} 
			}
			normal = (col.position-startLeft).normalized;
			if (normal.x > leftNormal.x) {
				list.Add(col);
			}
		}
		return list;
	}
	
	internal bool TouchesPoint (Vector2 point)
	{
		return (position-point).sqrMagnitude <= radius*radius;
	}
}
