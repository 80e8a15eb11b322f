using UnityEngine;

/// <summary>
/// The fuel fajita buddy (fairies/RocketFuel): when the run calls for fuel, it spends one fajita on
/// the character's extra stomp pucks.
/// </summary>
public class RocketFuel : Fairy
{
    protected override void OnInstantiate()
    {
        base.OnInstantiate();

        pup.Listen("callFuel", OnCallFuel);
    }

    void OnCallFuel()
    {
        MainChar.instance.UpdateStompsWithBonus();
    }
}
