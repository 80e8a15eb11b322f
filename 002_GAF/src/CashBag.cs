/*
 * Flies a currency bag under the camera to a point near posToGo, flashes and shrinks it, then pays
 * its money to MainChar in pulses and returns it to the pool. Go starts the move and flash tweens,
 * whose completion calls PopMe, which waits 10 ticks and runs PopMe2. Each live bag answers the
 * "aBagThere" echo, and canFinish stays false until a popping bag stops answering and hears no
 * reply, meaning it was the last one.
 */
using UnityEngine;
using DG.Tweening;

public class CashBag : BasicSimpleEntity
{

    public float money;
    private int numSkip;

    public Vector2 posToGo;

    protected virtual void OnInstantiate()
    {
        base.OnInstantiate();



        trans.localScale = Vector3.one;

        spr.color = new Color(0, 0, 0, 1);

        Go();
        // Cleared on every spawn and set back only by the last-bag echo check.
        GameHelper.instance.canFinish = false;

        GameMaster.caller.ListenEcho("aBagThere", onBagThere);
        GameMaster.caller.Listen("RiftFinish", OnRiftFinish);
    }



    private void OnRiftFinish() {
        time.FinishTimeScale();
    }

    protected bool onBagThere() {
        return true;
    }

    protected virtual void PopMe()
    {
        pup.WaitToDo(PopMe2, 10, "pop");
    }
    protected virtual void PopMe2() {
        AudioController.Play("BB3_SFX_Cash_Bag");

        //spawn visible probe now
        GameObject probe = Puppet.instantiate("MainCharEffects/popup", transform.position + new Vector3(0, 0, -100)) as GameObject;
        
        probe.transform.parent = transform.parent;

        probe.GetComponent<Popup>().text = UI.spacify((int)money);

        numSkip = 0;

        spr.color = new Color(0, 0, 0, 1);

        pup.SetLimitedUpdate(
        delegate
       {
          {
              // Fires on every fourth call: numSkip starts at 0, so the first call pays and resets
              // it to 3, then 3, 2 and 1 are counted down before the next pulse.
              if (numSkip-- <= 0)
              {
                  numSkip = 3;
                  transform.localScale = new Vector3(1.4f, 1.4f, 1);

                  pup.Tween("pop", transform.DOScale(new Vector3(1, 1, 1), 0.1f));
                  MainChar.instance.receiveGolds(money * 0.1f, transform, false, true);
              }

          }

      }
            , "updateMeMoney", 15, UpdatePhase.FIXED);
        pup.WaitToDo(delegate
        {

            // The other 60% is paid here in one go, and the bag is pooled only after its
            // scale-down tween completes.
            MainChar.instance.receiveGolds(money * 0.6f, transform, false, true);

            pup.Tween("ScaleDown", trans.DOScale(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InBack, 5).SetDelay(0.2f).OnComplete(delegate
             {
                 poolMe();
             }));
        }, 15);

        GameMaster.allPlaysPuppet.WaitToDo(delegate
        {
            //cancel before echo
            GameMaster.caller.CancelListenEcho("aBagThere", onBagThere);

            // False means no other bag replied, so this was the last live one and finishing is
            // unblocked.
            if (GameMaster.caller.Echo("aBagThere") == false)
            {
                GameHelper.instance.canFinish = true;
                GameMaster.caller.Call("canFinish");
            }

        }
        , 40);
    }

    protected virtual void poolMe()
    {
        pup.Pool();
    }
    public virtual void Go()
    {
        transform.parent = GameHelper.instance.camera.transform;
        Vector3 ps = posToGo;
        // The int overload of Random.Range excludes its upper bound, so each axis lands from 100
        // below to 99 above the target.
        ps.x += Random.Range(-100, 100);
        ps.y += Random.Range(-100, 100);
        ps.z = 300;
        pup.Tween("WhiteFlash", spr.DOSpriteColor(new Color(0.7f, 0.7f, 0.7f, 1f), 0.30f).SetEase(Ease.OutQuad).SetDelay(0.65f),
            trans.DOScale(new Vector3(0.7f, 0.7f, 1), 0.3f).SetEase(Ease.OutQuad).SetDelay(0.65f).OnComplete(delegate { PopMe(); }));
        pup.Tween("MoveCenter", transform.DOLocalMove(ps, 0.7f).SetEase(Ease.OutBack, 2.1f), transform.DORotate(new Vector3(0, 0, -360), 0.7f, RotateMode.LocalAxisAdd));



    }

}
