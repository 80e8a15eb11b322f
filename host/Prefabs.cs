// The prefabs the game loads by Resources path, with the components their users fetch. A path whose object no code
// reaches into stays a blank placeholder (missing art).
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
    }
}
