/// <summary>
/// Ring opponent that adds nothing to BasicRingOpponent's stance, hit and zoom logic.
/// </summary>
public class Unknown4Opponent : BasicRingOpponent
{
	public Unknown4Opponent()
	{
	}
}
