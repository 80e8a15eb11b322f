// The scenes and prefabs, built in code: the fewest objects the game's code looks up, with the components and
// inspector values it reads, and nothing for looks.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string First = "Boot";

    public static void Register()
    {
        SceneManager.Register(First, BuildFirst);
    }

    public static void LoadFirst()
    {
        SceneManager.LoadScene(First);
    }

    // The first scene: the scheduler first, as the game's script order wants.
    static void BuildFirst()
    {
        new GameObject("PuppetMaster").AddComponent<PuppetMaster>();
    }
}
