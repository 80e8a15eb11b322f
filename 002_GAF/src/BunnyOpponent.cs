/// <summary>
/// Ring opponent that adds nothing to BasicRingOpponent's stance, hit and zoom logic.
/// </summary>
public class BunnyOpponent : BasicRingOpponent
{
	public BunnyOpponent()
	{
	}
}
