// The "Gameplay" scene: what Cameraman.Awake and a run find by name or type.
using UnityEngine;

public static class GameplayScene
{
    public static void Make()
    {
    }
}
