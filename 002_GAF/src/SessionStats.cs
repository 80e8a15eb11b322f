using UnityEngine;

/// <summary>
/// This class contains stats about the current level.
/// The class will be instantiated when the level starts and 
/// destroyed after it ends. Any stat that depends on one 
/// particular level session SHOULD go here. 
/// </summary>

public class SessionStats : MonoBehaviour {
	
	/// <summary>
	/// Defaults apply until a level overwrites them at start.
	/// </summary>
	public string currentLevel = "Gameplay";
	
	public string currentOpponent = "AnnouncerGummy";

	public string currentChar = "burritoBison";

    internal BasicLevel currentLevelStats;
    public bool overrideWithMe;
}
