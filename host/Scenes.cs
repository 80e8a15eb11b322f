// The scenes and prefabs, built in code: the fewest objects the game's code looks up, with the components and
// inspector values it reads, and nothing for looks.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string First = "Boot";

    public static void Register()
    {
        Prefabs.Register();
        SceneManager.Register(First, BootScene.Make);
        SceneManager.Register("Gameplay", GameplayScene.Make);
        SceneManager.Register("Dummy", () => { });
        SceneManager.Register(UploadScene.Name, UploadScene.Make);
    }

    public static void LoadFirst(string scene = First)
    {
        SceneManager.LoadScene(scene);
    }
}
