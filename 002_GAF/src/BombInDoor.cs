/*
 * Explodes a bomb once on touch, spawning an explosion, checking cake sections within 500 units
 * and destroying itself; a character touch also adds upward and forward speed.
 */
using UnityEngine;

public class BombInDoor : MonoBehaviour {
    bool touchedAlready;
    public bool touchMe;

    void Touched() {
        if (touchedAlready) {
            return;
        }
        touchedAlready = true;
        CakePartManager.currentManager.touchChar = false;
        Puppet.instantiate("MainCharEffects/ExplosionBig", transform.position + new Vector3(0, 0, -30)).GetComponent<Explosion>().init2(1);
        CakePartManager.currentManager.VerifyDistanceSections(transform.position, 500);
        Destroy(gameObject);
        AudioController.Play("BB3_SFX_Bomb_Squash");
    }

    void TouchedByChar() {
        Touched();
        if (!MainChar.instance.inCottonCandy) {
            // Negative vY is clamped to 0 first, so -12 gives 30 and 10 gives 40.
            MainChar.instance.vY = Mathf.Max(MainChar.instance.vY, 0) + 30;
            GameHelper.instance.generalSpeed += 30;
            MainChar.instance.EaseThroughCake(0.4f);
        }
    }
}
