/*
 * Marks itself as a barrel special and spawns a mid-size explosion just below itself before the
 * normal death.
 */
using UnityEngine;

public class EnemyBarrel : BasicEnemy
{
    public override void die()
    {
        Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -30, -30)).GetComponent<Explosion>().init2(1);
        base.die();
    }

    protected override void Awake()
    {
        specialEffect = SpecialEnemyType.barrel;
        base.Awake();
    }
}
