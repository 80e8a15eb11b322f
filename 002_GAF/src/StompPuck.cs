/*
 * Colours the front clipped sprite by fill state. Reaching full either snaps to the full colour
 * or, when not instant, flashes white, plays the refill sound, notifies MissionMaster2 and tweens
 * to that colour. Leaving full cancels the tween and sets the empty colour. isFajita chooses
 * between two palettes.
 */
using UnityEngine;
using DG.Tweening;

public class StompPuck : Puck {
    private tk2dBaseSprite frontSprite;
    public bool isFajita = false;
    public override void init() {
        frontSprite = GetComponentInChildren<tk2dClippedSprite>();
        base.init();
    }
    protected override void showFull(bool instant) {
        Color color = isFajita ? new Color(117f / 255f, 190f / 255f, 242f / 255f) : new Color(1f, 208f / 255f, 34f / 255f);
        if (!instant) {
            frontSprite.color = Color.white;
            AudioController.Play("BB3_SFX_Rocket_Meter_Refill");
            MissionMaster2.Call("rocketSlamRefill");
            // Keyed by instance id, so unFull cancels only this puck's colour tween.
            GameMaster.allPlaysPuppet.Tween(gameObject.GetInstanceID().ToString() + "color", frontSprite.DOSpriteColor(color, 0.3f).SetEase(Ease.InSine));
        } else {
            frontSprite.color = color;
        }
    }

    protected override void unFull() {
        GameMaster.allPlaysPuppet.CancelTween(gameObject.GetInstanceID().ToString() + "color");
        if (isFajita) {
            frontSprite.color = new Color(67f / 255f, 107f / 255f, 135f / 255f);
        } else {
            frontSprite.color = new Color(243f / 255f, 41f / 255f, 70f / 255f);
        }
    }
}
