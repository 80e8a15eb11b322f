/*
 * Pooled currency pickup that bursts outward, slows down and then homes in on the main character.
 * init2 sets a launch velocity and a spin tween. update damps the velocity and, once it is slow,
 * schedules a switch to gotoChar after a short delay. gotoChar accelerates toward the character
 * and reports pts on arrival before returning to the pool.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class Currency : BasicSimpleEntity
{
    public float pts;
    float resistance = 0.8f;
    private float vT = 0.38f;
    private bool returning;

    public bool spreadWide = false;

    public void init2()
    {


        // Fallback launch direction pointing mostly upward, used when the pickup starts almost on
        // the character.
        Vector2 vt = new Vector2(UnityEngine.Random.Range(-0.1f, 1f), UnityEngine.Random.Range(0.2f, 1f));
        vt.Normalize();
        // Launch speed from 40 to 64, since the integer Range excludes its maximum.
        float pw = UnityEngine.Random.Range(40, 65);

        Vector2 diff = MainChar.instance.transform.position - transform.position;

        // Farther than 10 units from the character: launches away from the character, turned by up
        // to 50 degrees, or 150 when spreadWide.
        if (diff.sqrMagnitude > 100)
        {
            diff = rotateVector(diff.normalized, (spreadWide)? UnityEngine.Random.Range(-150, 150) : UnityEngine.Random.Range(-50, 50)); /// + this offsets the "relative" object away from player so it seems to "explode" away from him.
            vX = -diff.normalized.x * pw;
            vY = -diff.normalized.y * pw;
        }
        else
        {
            vX = pw * vt.x;
            vY = pw * vt.y * 1.5f;
        }

        // Applies one step of the launch at once so the burst starts visibly apart.
        transform.position += new Vector3(vX, vY);
        vT = 0.38f;
        returning = false;

        pup.Tween("rotate",transform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(180, 360)), 0.5f, RotateMode.LocalAxisAdd));
    }

    private Vector2 rotateVector(Vector2 v, float angle)
    {
        // Degrees to radians; the standard 2D rotation follows.
        float sin = Mathf.Sin(angle*0.01745329f);
        float cos = Mathf.Cos(angle*0.01745329f);

        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);

        return v;
    }

    public override void update()
    {
        base.update();
        // At timeScale 1 each step keeps 80% of the speed; at 0 the speed stays the same.
        vX = Mathf.Lerp(vX, vX * resistance, time.timeScale);
        vY = Mathf.Lerp(vY, vY * resistance, time.timeScale);

        // Triggers once speed drops below about 3.16; the returning flag keeps the wait from being
        // scheduled again.
        if (vX * vX + vY * vY < 10 && !returning)
        {
            returning = true;
            if (pts >= 0)
            {
                // Positive or zero amounts start homing after 10 fixed-update ticks, negative ones
                // after 25.
                pup.WaitToDo(()=>
                {
                    pup.SetUpdate(gotoChar, "mainUpdate", UpdatePhase.Main, 0);
                }, 10, null, UpdatePhase.FixedUpdate, 0);
            }
            else
            {
                pup.WaitToDo(() =>
                {
                    pup.SetUpdate(gotoChar, "mainUpdate", UpdatePhase.Main, 0);
                }, 25, null, UpdatePhase.FixedUpdate, 0);
            }
        }
    }

    private void gotoChar()
    {
        Vector2 cp = MainChar.instance.transform.position;

        Vector3 tP = transform.position;

        float dolar = cp.y - tP.y;

        float adjacente = cp.x - tP.x;

        float dis = Mathf.Sqrt(adjacente * adjacente + dolar * dolar);

        float angle = Mathf.Atan2(dolar, adjacente);

        // Speed ramps up by 2.5 per step with slight decay; example: 0.38 becomes 0.38 * 0.995 +
        // 2.5, about 2.88.
        vT *= 0.995f;
        vT += 2.5f;
        // Capping at the remaining distance stops the step from carrying the pickup past the
        // character.
        vT = Mathf.Min(dis, vT);

        tP.x += Mathf.Cos(angle) * vT;
        tP.y += Mathf.Sin(angle) * vT;

        transform.position = tP;

        // Within 50 units the amount is credited to the character and the pickup is pooled.
        if (dis < 50)
        {
            finish();
        }
    }

    private void finish()
    {
        MainChar.instance.onCurrencyAtChar(pts);
        pup.Pool();
    }
}
