/// <summary>
/// When touched, adds the Pollo event, gives the Pollo star and records the pickup.
/// </summary>
public class PolloLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.Pollo);
        MainChar.instance.GetStar("Pollo",0);
        base.Touched();
    }
}
