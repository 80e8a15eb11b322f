// This class encapsulates a save data object
// Used in missions 2
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Lists start empty rather than null, so a fresh save can be iterated straight away.
/// </summary>
public class MissionSave : MonoBehaviour
{
    public List<Mission2Data> activeMissions = new List<Mission2Data>();

    public List<string> finishedIds = new List<string>();

    public List<string> unlocks = new List<string>();
}
