/// <summary>
/// The game's state; a puppet runs only while PuppetMaster.gameState matches its activeState.
/// Mapping of the spellings the code uses:
/// - Play, the default of every puppet and of PuppetMaster's calls, runs in any state: menu code
///   waits on it in the title state and after a quit from pause (BLANK), gameplay code during PLAY.
///   ALL (any state) and allPlays (waited on while the chili bomb holds the game in Destroyed, and
///   in the debrief) are the same value.
/// - PLAY is gameplay. Running, GAMEPLAY and Action name puppets that must run during it; LEVEL
///   (after an electrocution) and Normal (after the chili bomb) are what the game returns to, so
///   they are PLAY too.
/// - CalmMenu is waited on as the state becomes Destroyed and must fire before it ends: Destroyed.
/// - The others are states of their own.
/// </summary>
public enum GameState
{
    Play,
    ALL = Play,
    allPlays = Play,
    PlayAlternative,
    Multi,
    PLAY,
    Running = PLAY,
    GAMEPLAY = PLAY,
    Action = PLAY,
    LEVEL = PLAY,
    Normal = PLAY,
    CUTSCENE,
    GAMEOVER,
    BLANK,
    title,
    DIALOGUE,
    Destroyed,
    CalmMenu = Destroyed,
    AD_FOCUS,
}
