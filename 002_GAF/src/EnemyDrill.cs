/*
 * Marks the enemy as a drill special before base setup, so dieFinish spawns drill effects.
 */
using UnityEngine;

public class EnemyDrill : BasicEnemy
{
    protected override void Awake()
    {
        specialEffect = SpecialEnemyType.drill;
        base.Awake();
    }
}
