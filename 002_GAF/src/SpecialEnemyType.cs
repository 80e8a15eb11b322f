/// <summary>
/// Special enemy type.
/// </summary>
public enum SpecialEnemyType
{
	/// <summary>
	/// none is declared first, so it has value 0 and is the default for unset fields.
	/// </summary>
	none,
	pogo,
	barrel,
	explosive,
	airExplosive,
	cash,
	airCash,
	police,
	goodPolice,
	infiniteStomp,
	glide,
	balloon,
	drill,
	mole,
	goldenMole,
	flappyGate,
	flappyGateLast,
	flappyGoal,
	flappy,
	stompGoal,
	honeyPot,
	advertisement,
}
