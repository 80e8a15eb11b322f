/// <summary>
/// When touched, adds the Pineapple and CakeCarver events and gives the Pineapple star. After a
/// wait of 25 it sets the CakeCarver star's delay to 40.
/// </summary>
public class PineappleLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.Pineapple);
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.CakeCarver);
        MainChar.instance.GetStar("Pineapple",0);
        GameMaster.allPlaysPuppet.WaitToDo(() =>
        {
            MainChar.instance.GetStar("CakeCarver").delay = 40;
        }, 25);
        base.Touched();
    }
}
