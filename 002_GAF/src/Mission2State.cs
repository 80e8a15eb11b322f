/// <summary>
/// Mission2 state.
/// </summary>
public enum Mission2State
{
	/// <summary>
	/// The values are explicit, so reordering these lines does not change them.
	/// </summary>
	notInitialized = 0,
	achievement = 1,
	selected = 2,
	available = 3,
	locked = 4,
	accomplished = 5,
	finished = 6
}
