/// <summary>
/// Ring opponent that adds nothing to BasicRingOpponent's stance, hit and zoom logic.
/// </summary>
public class TestRingOpponent : BasicRingOpponent
{
	public TestRingOpponent()
	{
	}
}
