/// <summary>
/// Ring opponent that adds nothing to BasicRingOpponent's stance, hit and zoom logic.
/// </summary>
public class Unknown5Opponent : BasicRingOpponent
{
	public Unknown5Opponent()
	{
	}
}
