/*
 * Hides itself for a delay, then eases out to a random point around target. A global GoToPoint
 * broadcast sends it to target in 0.15 s, after which it destroys itself and stops listening.
 */
using UnityEngine;
using DG.Tweening;

public class CurrencyForChest:BasicSimpleEntity {

    public Transform target;
    public void init2(int time){
        Master.caller.Listen("GoToPoint",OnGotoPoint);
        rend.enabled=false;
        pup.WaitToDo(init22,time);


    }

    private void init22(){
        
        
        rend.enabled=true;
        Vector3 point=target.position+(Vector3)rotateVector(new Vector2(0,UnityEngine.Random.Range(-50,175)),UnityEngine.Random.Range(0,360));
        pup.Tween("tween",transform.DOMove(point,1).SetEase(Ease.OutExpo));

    }

    private void OnGotoPoint(){
        Vector3 point=target.position;
        pup.Tween("tween",transform.DOMove(point,.15f).SetEase(Ease.InQuad).OnComplete(delegate(){
            Destroy(gameObject);
        }));
    }

    void OnDestroy(){
        Master.caller.CancelListen("GoToPoint",OnGotoPoint);
    }
}
