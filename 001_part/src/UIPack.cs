/*
 * Holds a UI prefab root and places it. In the editor a parentless pack is wrapped in a "_root"
 * object, offset so that the saved localPosition is kept, and the pack can draw a hidden box mesh
 * the size of the camera's native resolution as a screen guide. In play mode, when a UI instance
 * exists, it re-parents itself under UI.instance, or under UI.camera if it holds camera anchors,
 * destroys its old wrapper and removes its own component. Fresh marks the pack for the rest of the
 * current frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode]
public class UIPack : MonoBehaviour {
	[HideInInspector][SerializeField]
	Vector3 localPosition;
	[HideInInspector][SerializeField]
	GameObject myGuide;
	[SerializeField]
	public bool guide = true;
	public bool isDirty;
	bool checking;
	bool updateMe;

	public List<GameObject> prefabsKeys = new List<GameObject>();
	public List<GameObject> prefabsValues = new List<GameObject>();

	void Awake () {
		checking = false;
		// Strips the "(Clone)" suffix, so that "Shop(Clone)" becomes "Shop" and the "_root" and
		// guide names built from name match.
		int index = name.IndexOf("(Clone)");
		if (index > -1) name = name.Substring(0, index);
		checkIfInProperParent();
		if (UI.instance == null) return;
		if (Application.isPlaying) {
			//I need to parent the UI.instance
			GameObject wrap = null;
			if (transform.parent != null) {
				wrap = transform.parent.gameObject;
			}
			// The old parent is kept in wrap so that it can be destroyed after the pack has moved
			// out of it.
			transform.parent = UI.instance.transform;
            tk2dCameraAnchor[] anchors = GetComponentsInChildren<tk2dCameraAnchor>();
            int l = anchors.Length;
			if (l > 0) {
				transform.parent = UI.camera.transform;
				while (l-- > 0) {
					anchors [l].AnchorCamera = UI.camera;
				}
			}
			if (wrap != null) {
				Destroy(wrap);
			}
			// Unity defers Destroy to the end of the frame, so the GetComponent call and the
			// position reset below still run.
			Destroy(this);
			Puppet p = GetComponent<Puppet>();
			if (p != null) {
				PuppetMaster.WaitToDo(p.UpdateBehaviours);
			}
		}
		transform.localPosition = localPosition;
	}
	void checkIfInProperParent () {
		if (!Application.isPlaying && transform.parent == null) {
			// Reuses an existing wrapper of the same name, then places it so that the pack's local
			// offset equals the saved localPosition.
			GameObject go = GameObject.Find(name + "_root");
			if (go == null) {
				go = new GameObject();
			}
			go.name = name + "_root";
			go.transform.position = transform.position - localPosition;
			transform.parent = go.transform;
		}
	}
	public void SetInitialData () {
		// Captures the current offset that Awake and checkIfInProperParent later restore.
		localPosition = transform.localPosition;
	}
	/**
	 * GUIDE
	 */
	public GameObject GetGuide () {
		// The guide is cached, and otherwise found by name among the siblings, or under the root
		// when the pack has no parent.
		if (myGuide == null) {
			Transform t;
			if (transform.parent != null) {
				t = transform.parent.FindChild("guideForTheUISoYoucanKnowWhereTheScreenIs" + name);	
			} else {
				t = transform.root.FindChild("guideForTheUISoYoucanKnowWhereTheScreenIs" + name);
			}

			if (t) {
				myGuide = t.gameObject;
			}
		}
		return myGuide;
	}
	public void DestroyGuide () {
		GetGuide();
		if (myGuide != null) {
			DestroyImmediate(myGuide);
		}
	}
	public void CreateGuide ()  {
		tk2dCamera cam = UI.source.GetComponentInChildren<tk2dCamera>();
		GetGuide();
		if (myGuide == null) {
			myGuide = new GameObject();
			Transform root = transform.parent;
			if (root == null) {
				root = transform.root;
			}
			myGuide.transform.parent = root;
			// Sits at half the far clip distance, so the mesh's depth of ±far/2 spans z from 0 to
			// far relative to an unscaled parent, for example 0 to 1000 when far is 1000.
			myGuide.transform.position = new Vector3 (root.position.x, root.position.y, cam.GetComponent<Camera>().farClipPlane * .5f);
			myGuide.name = "guideForTheUISoYoucanKnowWhereTheScreenIs" + name;
			// Hidden and kept out of builds, so the guide only helps layout in the editor.
			myGuide.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable | HideFlags.DontSaveInBuild;
		} 
		MeshFilter mf = myGuide.GetComponent<MeshFilter>();
		if (mf == null) {
			mf = myGuide.AddComponent<MeshFilter>();
			MeshRenderer mr = myGuide.AddComponent<MeshRenderer>();
			mr.material = new Material (Shader.Find("Standard"));
		}

		Mesh m = new Mesh();

		float w = cam.nativeResolutionWidth;
		float h = cam.nativeResolutionHeight;
		float dis = cam.GetComponent<Camera>().farClipPlane;

		// Box corners: width and height come from the native resolution, so 1024×768 gives x ±512
		// and y ±384, and depth is ±far/2. p0–p3 are the bottom face and p4–p7 the top face.
		Vector3 p0 = new Vector3(-w * .5f, -h * .5f, dis *.5f);
		Vector3 p1 = new Vector3(w * .5f, -h * .5f, dis *.5f);
		Vector3 p2 = new Vector3(w * .5f, -h * .5f, -dis *.5f);
		Vector3 p3 = new Vector3(-w * .5f, -h * .5f, -dis *.5f);
		Vector3 p4 = new Vector3(-w * .5f, h * .5f, dis *.5f);
		Vector3 p5 = new Vector3(w * .5f, h * .5f, dis *.5f);
		Vector3 p6 = new Vector3(w * .5f, h * .5f, -dis *.5f);
		Vector3 p7 = new Vector3(-w * .5f, h * .5f, -dis *.5f);

		Vector3[] vertices = new Vector3[] {
			// Bottom
			p0, p1, p2, p3, 
			// Left
			p7, p4, p0, p3, 
			// Front
			p4, p5, p1, p0, 
			// Back
			p6, p7, p3, p2, 
			// Right
			p5, p6, p2, p1, 
			// Top
			p7, p6, p5, p4 
		};
		Vector3 up = Vector3.up;
		Vector3 down = Vector3.down;
		Vector3 front = Vector3.forward;
		Vector3 back = Vector3.back;
		Vector3 left = Vector3.left;
		Vector3 right = Vector3.right;
		Vector3[] normales = new Vector3[] {
			// Bottom
			down, down, down, down,
			// Left
			left, left,	left, left,
			// Front
			front, front, front, front,
			// Back
			back, back,	back, back,
			// Right
			right, right, right, right,
			// Up
			up, up,	up, up
		};
		Vector2 _00 = new Vector2(0f, 0f);
		Vector2 _10 = new Vector2(1f, 0f);
		Vector2 _01 = new Vector2(0f, 1f);
		Vector2 _11 = new Vector2(1f, 1f);
		Vector2[] uvs = new Vector2[] {
			// Bottom
			_11, _01, _00, _10,
			// Left
			_11, _01, _00, _10,
			// Front
			_11, _01, _00, _10,
			// Back
			_11, _01, _00, _10,
			// Right
			_11, _01, _00, _10,
			// Up
			_11, _01,	_00, _10,
		};
		// Each listed quad becomes two triangles, (3,0,1) and (3,1,2), offset by that quad's first
		// vertex index in the array of four vertices per face.
		int[] triangles = new int[] {
			// Bottom
			3, 0, 1, 3, 1, 2,
			// Left
			4 + 3, 4 + 0, 4 + 1, 4 + 3, 4 + 1, 4 + 2,
			// Front
			8 + 3, 8 + 0, 8 + 1, 8 + 3, 8 + 1, 8 + 2,
			// Right
			16 + 3, 16 + 0, 16 + 1, 16 + 3, 16 + 1, 16 + 2,
			// Up
			20 + 3, 20 + 0, 20 + 1, 20 + 3, 20 + 1, 20 + 2,
		};

		m.vertices = vertices;
		m.normals = normales;
		m.uv = uvs;
		m.triangles = triangles;

		m.RecalculateBounds();
		m.Optimize();

		mf.sharedMesh = m;
	}
	public void UpdateGuide () {
		if (guide) {
			CreateGuide ();
		} else {
			DestroyGuide();
		}
	}
	/**
	 * FRESH
	 */
	internal void Fresh () {
		// isFresh stays true until the end of the current frame, when UnFresh clears it.
		isFresh = true;
		StartCoroutine(UnFresh());
	}
	protected IEnumerator UnFresh () {
		yield return new WaitForEndOfFrame();
		isFresh = false;
	}
	public bool isFresh;
}
