/*
 * Spins the sprite by rotateSpeed degrees about z each frame and, when a GAF parent exists, copies
 * that parent's local colour onto the sprite.
 */
using UnityEngine;
using GAF;
using GAFInternal.Core;

public class Rotate : MonoBehaviour {
    GAFTransform mygaf;
    tk2dSprite spr;
    public float rotateSpeed = 2;

    void Start() {
        mygaf = this.GetComponentInParent<GAFTransform>();
        spr = GetComponent<tk2dSprite>();
    }
	
	void Update () {
        transform.Rotate(new Vector3(0, 0, rotateSpeed));
        if (mygaf != null) {
            var newColor = mygaf.localColorData.Key;
            spr.color = newColor;
        }
	}
}
