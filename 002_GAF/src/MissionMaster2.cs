/*
 * Keeps every constructed Mission2 in a static list and an id dictionary, and turns game events
 * into trigger calls on one shared caller that missions listen to. StartWithLoadedLists must run
 * first: it initializes each mission, sets started, restores saved progress, finished ids and
 * unlocks, and rebuilds the active list; Reload and BeginGameplaySession return early before that.
 * PickMission chooses the next available mission, and FinishMission and Unlock append to the lists
 * supplied at start, so saving those lists keeps the results.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionMaster2 {

	private static Caller _caller;
	public static bool loading;
	public static Action<Mission2Data> UpdateAchievementCallback;

	public static List<Mission2Data> activeMissions;
	public static List<Mission2Data> availableMissions;

	private static List<Mission2> allMissions = new List<Mission2>();
	private static bool started;
	private static List<string> unlocks;
	private static Dictionary<string, Mission2> allMissionsDictionary = new Dictionary<string, Mission2>();
	private static List<string> finishedMissions;

	public static Caller caller {
		get {
			if (_caller == null) {
				_caller = new Caller();
			}
			return _caller;
		}
	}

	public static void AddMission (Mission2 toAdd) {
		allMissions.Add (toAdd);
		allMissionsDictionary [toAdd.id] = toAdd;
	}

	/// <summary>
	/// Resets every mission to its snapshot, reapplies unlocks, then marks finished ids and adopts
	/// saved active data; ids unknown to the registry are removed from the passed lists in place.
	/// loading stays true throughout. When unlocks is null, lock states come from the reset
	/// snapshot.
	/// </summary>
	public static void FeedSavedAvailableMissions (List<Mission2Data> activeMissions, List<string> finishedIds = null, List<string> unlocks = null, bool missionsUnlocked = true) {
		if (!started) {
			return;
		}
		MissionMaster2.activeMissions = activeMissions;

		loading = true;
		int i = allMissions.Count;
		while (i-- > 0) {
			var item = allMissions[i];
			item.CompleteReset ();
			if (unlocks != null) {
				bool enabled = string.IsNullOrEmpty(item.lockId) || unlocks.Contains (item.lockId);
				if (item.state == Mission2State.locked && enabled) {
					item.state = Mission2State.available;
				} else if (item.state != Mission2State.locked && !enabled) {
					item.state = Mission2State.locked;
				}
			}
		}
		finishedMissions = finishedIds;
		MissionMaster2.unlocks = unlocks;

		if (finishedIds != null) {
			i = finishedIds.Count;
			while (i-- > 0) {
				Mission2 mi;
				if (allMissionsDictionary.TryGetValue(finishedIds[i], out mi)) {
					mi.state = Mission2State.finished;
				} else {
					finishedIds.RemoveAt(i);
				}
			}
		}

		i = activeMissions.Count;
		while (i-- > 0) {
			var activeData = activeMissions[i];
			Mission2 mi;
			if (allMissionsDictionary.TryGetValue(activeData.id, out mi)) {
				// SetData makes the mission write into this very list element, so saving the list
				// saves its progress.
				mi.SetData(activeData);
			} else {
				activeMissions.RemoveAt(i);
			}
		}

		loading = false;

		if (missionsUnlocked) {
			MissionPicker2.Reload ();
		} else {
			MissionPicker2.Reset();
		}
	}

	/// <summary>
	/// Each mission in state available answers the echo with itself.
	/// </summary>
	private static List<Mission2> GetAvailableMissions () {
		return new List<Mission2>(caller.Echo<Mission2>("GetAvailableMissions"));
	}

	public static void StartWithLoadedLists (List<Mission2Data> activeMissions, List<string> finishedIds = null, List<string> unlocks = null, bool missionsUnlocked = false) {
		int i = allMissions.Count;
		while (i-- > 0) {
			allMissions[i].Initialize();
		}
		started = true;
		FeedSavedAvailableMissions (activeMissions, finishedIds, unlocks, missionsUnlocked);
		FillList (activeMissions);
	}

	public static void Reload (List<Mission2Data> activeMissions, List<string> finishedIds = null, List<string> unlocks = null, bool missionsUnlocked = false) {
		if (!started) {
			return;
		}
		FeedSavedAvailableMissions (activeMissions, finishedIds, unlocks, missionsUnlocked);
		FillList (activeMissions);
	}


	/// <summary>
	/// Rebuilds the caller's list from scratch with the data of missions holding a slot (0 or
	/// above) and of achievements (-10); these are the same objects adopted by SetData.
	/// </summary>
	private static void FillList (List<Mission2Data> activeMissions) {
		activeMissions.Clear ();

		int i = allMissions.Count;
		while (i-- > 0) {
			var mission = allMissions[i];
			var slot = mission.data.slotIndex;
			if (slot >= 0 || slot == -10) {
				ActivateMission(mission);
			}
		}
	}

	public static Mission2 Get (string id) {
		Mission2 ret = null;
		allMissionsDictionary.TryGetValue (id, out ret);
		return ret;
	}

	/// <summary>
	/// An amount of exactly 1 uses the bare trigger, which missions turn into an increment of one;
	/// other amounts travel on trigger+"ISUFFIX".
	/// </summary>
	public static void Increment (string trigger, float amount = 1) {
		if (amount == 1) {
			Call(trigger);
		} else {
			caller.Call<float>(trigger + "ISUFFIX", amount);
		}
	}

	public static void Set (string trigger, float amount = 1) {
		caller.Call<float>(trigger + "SSUFFIX", amount);
	}

	public static void Check (string trigger) {
		caller.Call(trigger + "CSUFFIX");
	}

	public static void Call (string trigger) {
		caller.Call(trigger);
	}


	public static void ActivateMission(Mission2 miss) {
		activeMissions.Add(miss.data);
	}

	public static void DeactivateMission(Mission2 miss) {
		activeMissions.Remove(miss.data);
	}

	/// <summary>
	/// Groups of already active missions are excluded, and within a group a candidate is skipped
	/// once a lower level of that group has been seen. Each level is jittered toward the current
	/// best before comparing, so a neighbouring level can win: with best 2.4, a level 3 mission
	/// minus 0.8 becomes 2.2 and replaces it. The pick becomes selected, which activates it, and
	/// its data is appended.
	/// </summary>
	public static Mission2 PickMission() {
		List<string> tagsInUse = new List<string>();
		Dictionary<string, int> groupLevels = new Dictionary<string, int>();
		int i = activeMissions.Count;
		while (i-- > 0) {
			Mission2 mi = Get(activeMissions[i].id);
			if (mi != null) {
				string group = mi.group;
				if (!string.IsNullOrEmpty(group)) {
					tagsInUse.Add(group);
				}
			} else {
				activeMissions.RemoveAt(i);
			}
		}

		Mission2 chosenMission = null;
		List<Mission2> availableMissions = GetAvailableMissions();
		float closestToZero = 1000000;
		i = availableMissions.Count;
		while (i-- > 0) {
			var mission = availableMissions[i];
			if (!string.IsNullOrEmpty(mission.group) && tagsInUse.Contains(mission.group)) {
				continue;
			}
			// Missions without a group share the empty key here, so they are level-filtered
			// together.
			if (groupLevels.ContainsKey(mission.group)) {
				if (groupLevels[mission.group] < mission.level) {
					continue;
				}
			}
			groupLevels[mission.group] = mission.level;
			float level = mission.level;
			if (level < closestToZero) {
				level += UnityEngine.Random.Range(-0.1f, 0.9f);
			} else if (level > closestToZero) {
				level -= UnityEngine.Random.Range(-0.1f, 0.9f);
			}
			if (level < closestToZero) {
				closestToZero = level;
				chosenMission = mission;
			}
		}
		if (chosenMission != null) {
			chosenMission.state = Mission2State.selected;
			activeMissions.Add(chosenMission.data);
		}
		return chosenMission;
	}

	/// <summary>
	/// Only missions whose data sits in activeMissions receive the session hooks; the same holds
	/// for end, pause and resume.
	/// </summary>
	public static void BeginGameplaySession () {
		if (!started) {
			return;
		}
		int i = activeMissions.Count;
		while (i-- > 0) {
			Get(activeMissions[i].id).CallBeginGameplay();
		}
	}

	public static void EndGameplaySession () {
		int i = activeMissions.Count;
		while (i-- > 0) {
			Get(activeMissions[i].id).CallEndGameplay();
		}
	}

	public static void PauseGameplaySession () {
		int i = activeMissions.Count;
		while (i-- > 0) {
			Get(activeMissions[i].id).CallPause();
		}
	}

	public static void ResumeGameplaySession () {
		int i = activeMissions.Count;
		while (i-- > 0) {
			Get(activeMissions[i].id).CallResume();
		}
	}

	public static void SubmitAllAchievements() {
		caller.Call ("submitAll");
	}

	/// <summary>
	/// Needs the finished list from StartWithLoadedLists; the mission's data also leaves
	/// activeMissions.
	/// </summary>
	public static void FinishMission(Mission2 mission) {
		if (finishedMissions == null) {
			Debug.LogError("must provide a list of finishedMissions through StartWithLoadedLists, assure the list is saved somewhere outside if you want the unlocks to be persistent");
			return;
		}
		finishedMissions.Add(mission.id);
		DeactivateMission(mission);
	}

	/// <summary>
	/// Appends the id, then re-evaluates every lock: a mission with no lock id or an unlocked one
	/// becomes available, and an unlocked mission whose lock id is missing from the list becomes
	/// locked.
	/// </summary>
	public static void Unlock(string toUnlock) {
		if (unlocks == null) {
			Debug.LogError("must provide a list of unlocks through StartWithLoadedLists, assure the list is saved somewhere outside if you want the unlocks to be persistent");
			return;
		}
		unlocks.Add(toUnlock);

		int i = allMissions.Count;
		while (i-- > 0) {
			var item = allMissions[i];
			bool enabled = string.IsNullOrEmpty(item.lockId) || unlocks.Contains (item.lockId);
			if (item.state == Mission2State.locked && enabled) {
				item.state = Mission2State.available;
			} else if (item.state != Mission2State.locked && !enabled) {
				item.state = Mission2State.locked;
			}
		}
	}
}
