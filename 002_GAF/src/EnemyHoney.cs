/*
 * Enemy type adding nothing to BasicEnemy beyond its own class.
 */
using UnityEngine;

public class EnemyHoney : BasicEnemy
{
	public EnemyHoney()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}
}
