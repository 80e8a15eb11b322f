/// <summary>
/// Holds the string identifiers for the achievements and the single leaderboard, so callers can
/// refer to them by name instead of repeating literals. Because they are const, each value is
/// copied into the calling code at compile time, so changing a value means rebuilding that code as
/// well.
/// </summary>
public static class GPAccess 
{
	public const string achievement_time_to_cook = "YOUR_ACHIEVEMENT_ID_TIME_TO_COOK";
	public const string achievement_motley_crew = "YOUR_ACHIEVEMENT_ID_MOTLEY_CREW";
	
	public const string achievement_bitter_impact = "YOUR_ACHIEVEMENT_ID_BITTER_IMPACT";
	public const string achievement_master_exploder = "YOUR_ACHIEVEMENT_ID_MASTER_EXPLODER";
	public const string achievement_king_in_the_ring = "YOUR_ACHIEVEMENT_ID_KING_IN_THE_RING";
	public const string achievement_power_of_two = "YOUR_ACHIEVEMENT_ID_POWER_OF_TWO";
	public const string achievement_the_three_launchadores = "YOUR_ACHIEVEMENT_ID_THE_THREE_LAUNCHADORES";
	public const string achievement_stuffed = "YOUR_ACHIEVEMENT_ID_STUFFED";
	public const string achievement_bombs_away = "YOUR_ACHIEVEMENT_ID_BOMBS_AWAY";
	
	public const string leaderboard_best_distances = "YOUR_LEADERBOARD_ID_BEST_DISTANCES";
	
	public const string achievement_buddies_of_mine = "YOUR_ACHIEVEMENT_ID_BUDDIES_OF_MINE";
	public const string achievement_buffed_out = "YOUR_ACHIEVEMENT_ID_BUFFED_OUT";
	public const string achievement_did_you_say_piata = "YOUR_ACHIEVEMENT_ID_DID_YOU_SAY_PIATA";
	public const string achievement_sweet_revenge = "YOUR_ACHIEVEMENT_ID_SWEET_REVENGE";
	public const string achievement_mix_the_flavours = "YOUR_ACHIEVEMENT_ID_MIX_THE_FLAVOURS";
}
