/*
 * Good-police enemy that picks one of three costumes at spawn and chains single escalator enemies
 * up and to the right, each linked to it and given its speed. Dying sets caught2, copies the main
 * character's vY and pools at once. Being pooled without caught2 raises wannabearMissed. update
 * keeps vX no higher than about 9 below world speed.
 */
using UnityEngine;

public class EnemyEscalator : BasicEnemy
{
    [SerializeField]
    bool isSingle;

    protected override void Awake()
    {
        specialEffect = SpecialEnemyType.goodPolice;
        base.Awake();
    }

    public override void OnInstantiate()
    {
        goodPoliceCostume = (int)(UnityEngine.Random.value * 3);
        pup.WaitToDo(() => { anim.Play("" + goodPoliceCostume); }, 1);

        float varX = x;
        float varY = y;

        int c = GummyStats.corruptedCop;
        if (isSingle) c = 1;
        // Spawns corruptedCop minus one extras, or none when isSingle. A count of 3 gives two,
        // each 650..899 to the right of and 225..424 above the previous one.
        while ((c-=1) > 0)
        {
            varX += UnityEngine.Random.Range(650, 900);
            varY += UnityEngine.Random.Range(225, 425);
            GameObject obj = Puppet.instantiate("enemies/EscalatorSingleEnemy", new Vector3(varX, varY, MainChar.instance.transform.position.z - .6f));
            EnemyEscalatorIndividual escala = obj.GetComponent<EnemyEscalatorIndividual>();
            escala.leftMost = this;
            escala.init2(1);
            escala.vX = vX;
        }
        base.OnInstantiate();
    }

    public override void die()
    {
        caught2 = true;
        vY = MainChar.instance.vY;
        GameHelper.instance.spawnParticles(this, "enemies/02_particles/StompRegenPart_0" + goodPoliceCostume, 0, 0, 6, -16, false);
        base.die();
    }

    void OnPool()
    {
        if (!caught2)
        {
            MissionMaster2.Call("wannabearMissed");
        }
    }


    public override void update()
    {
        base.update();
        if (vX > GameHelper.instance.generalSpeed - 9)
        {
            targetVXInScreen += .2f;
            vX -= 0.2f;
        }
    }



    public override void init2(float percentOne)
    {
        base.init2(percentOne);
        vX = GameHelper.instance.generalSpeed - 12;
        targetVXInScreen = speedInScreen;
    }

}
