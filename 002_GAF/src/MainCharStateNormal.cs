/// <summary>
/// Clears the stomping flags before the base state's finish runs.
/// </summary>
public class MainCharStateNormal : MainCharState
{
    public override void OnFinish()
    {
        myChar.wasStomping = myChar.stomping = myChar.fallStomping = false;

        base.OnFinish();
    }
}
