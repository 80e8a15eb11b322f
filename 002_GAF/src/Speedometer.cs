/*
 * Drives a speed readout on a tk2dTextMesh and its child "max" label, and reports speed events to
 * MissionMaster2. Call SetMaxSpeed first: until then maxSpeed is 0 and any positive speed counts
 * as overflow. The shown scale is the base scale plus two tweened extras, one for exceeding the
 * maximum and one for sudden gains, recombined by UpdateSpdScale on each tween update. lastUpdate
 * timestamps each SetSpeed call, and its default value means no earlier sample, so the
 * elapsed-time counters skip that call.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Speedometer : MonoBehaviour
{
    private tk2dTextMesh curSpdT;
    private tk2dTextMesh maxSpdT;
    private float originalScale;
    private float maxSpeed;
    private float overflowScale;
    private float bigBoostScale;
    private bool wasOverflowing;

    #region Mission

    private bool isOverflowingNoMore;
    private DateTime lastUpdate;

    #endregion

    void Awake()
    {
        curSpdT = GetComponent<tk2dTextMesh>();
        maxSpdT = transform.FindChild("max").GetComponent<tk2dTextMesh>();

        originalScale = curSpdT.scale.x;
    }

    public void SetMaxSpeed(float maxSpeed)
    {
        maxSpdT.text = "/" + maxSpeed;

        this.maxSpeed = maxSpeed;

        lastUpdate = new DateTime();
        SetSpeed(0, 0);

        #region Mission

        // Undoes the timestamp that SetSpeed(0, 0) just set, so the next SetSpeed adds no elapsed
        // time.
        lastUpdate = new DateTime();

        #endregion
    }
    /// <summary>
    /// Shows speed, and keeps track of speedometers maximum speed for scaling
    /// </summary>
    public void SetSpeed(float speed, float prevSpeed)
    {
        if (speed > maxSpeed)
        {
            // Example: maxSpeed 100 and speed 130 give .25 + 30 / 75 = .65. The extra is capped at
            // 1.5, so the most this can reach is 1.75.
            overflowScale = .25f + Mathf.Min((speed - maxSpeed) / 75 * 1f, 1.5f);
            curSpdT.color = Color.red;
            UpdateSpdScale();

            #region Mission

            MissionMaster2.Set("speedOver", speed - maxSpeed);

            if (lastUpdate != new DateTime())
            {
                MissionMaster2.Increment("timeOverSpeed", (float) (DateTime.Now - lastUpdate).TotalSeconds);
            }

            #endregion
        }
        else
        {
            #region Mission

            MissionMaster2.Call("underMaxSpeed");

            if (speed <= 10)
            {
                if (lastUpdate != new DateTime())
                {
                    MissionMaster2.Increment("timeUnderSpeed", (float) (DateTime.Now - lastUpdate).TotalSeconds);
                }
            }

            #endregion

            if (overflowScale > 0)
            {
                #region Mission

                MissionMaster2.Set("speedOver", 0);

                #endregion

                curSpdT.color = Color.black;
                PuppetMaster.Tween("scaleOverflowSpeed",
                    DOTween.To(() => overflowScale, x => overflowScale = x, 0, .275f),
                    default(GameState)).SetEase(Ease.OutSine).OnUpdate(UpdateSpdScale);
            }
        }
        if (speed - prevSpeed > 0 && !MainChar.instance.isLaunching)
        {
            // A rise of 10 gives 10 / 25 × 1.5 = .6; rises of 25 or more clamp at 1.5.
            bigBoostScale = Mathf.Clamp((speed - prevSpeed)/25*1.5f, 0, 1.5f);
            PuppetMaster.Tween("scaleSpeedoSpeed",
                DOTween.To(() => bigBoostScale, x => bigBoostScale = x, 0, .275f),
                default(GameState)).SetEase(Ease.InBack).OnUpdate(UpdateSpdScale);
        }
        curSpdT.text = ((int)speed).ToString();
        #region mission

        lastUpdate = DateTime.Now;

        #endregion
    }

    void OnEnable()
    {
        // Restarting the clock keeps time spent disabled out of the next timed increment.
        if (lastUpdate != new DateTime())
        {
            lastUpdate = DateTime.Now;
        }
    }

    private void UpdateSpdScale()
    {
        float scale = originalScale + overflowScale + bigBoostScale;
        curSpdT.scale = new Vector3(scale, scale, 1);
    }
}
