/// <summary>
/// Cash-carrying enemy whose death paths first spawn cash particles with zero offset, flying or
/// walker by isGroundEnemy, then run the base logic. die also reports robbearFlyingKilled or
/// robbearGroundKilled by type, while dieForNothing only adds the particles.
/// </summary>
public class EnemyCash : BasicEnemy
{

    public override void OnInstantiate()
    {

        base.OnInstantiate();
    }

    public override void die()
    {
        if (!isGroundEnemy)
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashFlyingPart", 0, 0, 0, 4, false);
            MissionMaster2.Call("robbearFlyingKilled");
        }
        else
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashWalkerPart", 0, 0, 0, 4, false);
            MissionMaster2.Call("robbearGroundKilled");
        }

        base.die();
    }

    public override void dieForNothing()
    {
        if (!isGroundEnemy)
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashFlyingPart", 0, 0, 0, 4, false);
        }
        else
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashWalkerPart", 0, 0, 0, 4, false);
        }
        base.dieForNothing();
    }
}
