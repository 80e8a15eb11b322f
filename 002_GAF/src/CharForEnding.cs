/*
 * Places a character 550 units left of MainChar, offset in z by its index, slides it over one
 * second to MainChar's x plus 300 per index, then plays the on-ground animation. Index 2 ends 600
 * units right of MainChar.
 */
using UnityEngine;

using DG.Tweening;
public class CharForEnding : MonoBehaviour {

    tk2dSpriteAnimator anim;
    Puppet pup;
    public void InstantiateMe(int ind) {
        pup = GetComponent<Puppet>();
        anim = GetComponent<tk2dSpriteAnimator>();

        Vector3 stPos = MainChar.instance.transform.position;
        stPos.z += ind;
        stPos.x -= 550;
        
        transform.position = stPos;
        anim.Play("finishOnGroundSlide");
        pup.Tween("move", transform.DOMoveX(MainChar.instance.transform.position.x + 300 * ind, 1).SetEase(Ease.OutQuad)
            .OnComplete(delegate
            {
                anim.Play("finishOnGround");
            }));
         
    }
}
