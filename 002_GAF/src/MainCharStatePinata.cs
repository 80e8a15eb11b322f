/*
 * Runs a piñata grab state. OnStart plays a sound, attaches a particle system in front of the
 * character and picks the animation from a saved flag. It also raises upward speed to at least 55.
 * Each update adds extra gravity, and any landing quits the special at once. OnFinish releases the
 * particles and triggers an explosion and zoom, then throws the character up and forward with
 * forced boosts and spawns a cash bag.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class MainCharStatePinata : MainCharState
{
    ParticleSystem pinataParticles;
    GameObject pinataParticleGO = null;
    bool floorComingUp = false;

    public override void OnStart()
    {
        base.OnStart();

        AudioController.Play("BB3_SFX_Piniata_Activate");

        floorComingUp = false;

        myChar.inNormalState = false;
        myChar.stomping = false;

        pinataParticleGO = Puppet.instantiate("enemies/99_misc/pinataParticlerSuplex");
        pinataParticleGO.transform.parent = myChar.transform;
        pinataParticleGO.transform.localPosition = new Vector3(0, 0, 150);
        pinataParticleGO.SetActive(true);
        pinataParticles = pinataParticleGO.GetComponent<ParticleSystem>();
        pinataParticles.Play();

        if(SaveObject.Get<KongStats>().sp)
        {
            myChar.playAnim("pinataSuplexSuper", true);
        }
        else
        {
            myChar.playAnim("pinataSuplex", true);
        }
        
        
        myChar.stopVerticalFor(1);

        // Keeps any faster upward speed but raises slower or downward speed to 55.
        myChar.vY = Mathf.Max(myChar.vY, 55);

        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/PinataParticleGrab");

    }

    /// <summary>
    /// Doors and clicks are ignored in this state.
    /// </summary>
    public override void OnDoor()
    {
    }

    public override void OnClick()
    {
    }

    /// <summary>
    /// Only forced vertical boosts get through, so outside hits cannot change the arc.
    /// </summary>
    public override void receiveVerticalBoost(float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
    {
        if (forceBoost == true)
        {
            base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
        }
    }


    public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
    {
        if (horizontalBoost > 5 || forceBoost == true)
            base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
    }

    public override void OnFinish()
    {
        pinataParticleGO.SetActive(false);
        pinataParticleGO.GetComponent<Puppet>().Pool();
        myChar.midExplosion();
        myChar.vY *= 0.5f;
        myChar.ZoomTo(0.75f, 0.55f, 1.2f, Ease.OutQuad);

        // Forced, so these pass this class's own boost filters.
        receiveVerticalBoost(20, 18, true, true);
        receiveHorizontalBoost(15, 0.75f, true);

        MainChar.instance.SpawnPinataLikeCashbag(myChar.transform.position);

        base.OnFinish();

        myChar.GetComponent<Renderer>().enabled = true;
        pup.WaitToDo(() => { 
        pinataParticleGO.SetActive(false);
        pinataParticleGO.GetComponent<Puppet>().Pool();
        }, 5);
        
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Falling adds 0.75 of downward speed per update and rising adds 0.33, so the descent is
        // quicker than the climb.
        if (myChar.vY < 0)
        {
            myChar.vY -= 0.75f;
        }
        else
        {
            myChar.vY -= 0.33f;
        }
    }

    public override bool IsAnimOk(string anim)
    {
        // Accepts both "pinataSuplex" and "pinataSuplexSuper".
        return anim.Contains("pinataSuplex");
    }

    public override void BounceOnGround()
    {
        myChar.QuitSpecial();
    }

    /// <summary>
    /// Any landing calls QuitSpecial, which ends the state.
    /// </summary>
    public override void OnLand()
    {
        BounceOnGround();
    }

    public override void OnLandOnGummy(BasicEnemy enem)
    {
    }
}
