using UnityEngine;

/// <summary>
/// The taco pepper buddy. While it is in the run the ring opponent may spend a pepper when it opens
/// (ready); the pepper launch then holds the game in DIALOGUE for the photo, which this buddy ends.
/// </summary>
public class Tacorazzi : Fairy
{
    /// <summary>
    /// Cleared by each ring opponent's Start; true once a Tacorazzi is in the run, until it is used.
    /// </summary>
    public static bool ready;

    protected override void OnInstantiate()
    {
        base.OnInstantiate();

        ready = true;
        pup.Listen("UseTacorazzi", OnUseTacorazzi);
        pup.Listen("paparazziPlease", OnPaparazziPlease);
    }

    /// <summary>
    /// One pepper a run: the opponent opens again later, and must not spend another.
    /// </summary>
    void OnUseTacorazzi()
    {
        ready = false;
    }

    /// <summary>
    /// The photo lasts half a second, on the puppet that runs during DIALOGUE; gameplay then resumes.
    /// </summary>
    void OnPaparazziPlease()
    {
        PuppetMaster.GetStaticPuppet(GameState.DIALOGUE).WaitToDo(() =>
        {
            PuppetMaster.gameState = GameState.PLAY;
        }, 30);
    }
}
