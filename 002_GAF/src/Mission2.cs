/*
 * Models one mission or achievement whose progress grows through named triggers on the shared
 * MissionMaster2.caller, with its state deciding what it listens to. Moving state into or out of
 * achievement or selected runs Activate or Deactivate plus their base counterparts: the normal
 * triggers and per-frame actions are live only while active, and the base set stays live across
 * activate cycles. Progress changes pass through the clamping progress setter into Verify, which
 * may mark the mission accomplished and notify its slot caller or the achievement callback. Fluent
 * builder methods configure triggers, hooks and checks, and Initialize snapshots the data that
 * CompleteReset restores.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
	 

public class Mission2 {
	/// <summary>
	/// Shared, scene-persistent host for the missions' coroutines, created by whichever of
	/// AddUpdate or AddDelay runs first.
	/// </summary>
	protected static MonoBehaviour _go;
	private class CoroutineHolder : MonoBehaviour { }
	private List<Action> baseActions;
	private List<Action> actions;
	/// <summary>
	/// Per-frame actions that UpdateAll currently runs, shared by all missions; entries are removed
	/// by delegate equality, so the stored lambda must be the one that was added.
	/// </summary>
	private static List<Action> liveActions;
	public bool failed;

	/// <summary>
	/// baseCustomTriggers and baseActions are switched by BaseActivate/BaseDeactivate and survive a
	/// plain Deactivate, so activation and reset triggers still reach an inactive mission;
	/// customTriggers, customTriggersFloat and actions are live only between Activate and
	/// Deactivate.
	/// </summary>
	private Dictionary<string, Action> baseCustomTriggers;
	private Dictionary<string, Action> customTriggers;
	private Dictionary<string, Action<float>> customTriggersFloat;
	/// <summary>
	/// Decides after each accepted progress change whether the goal is met; starts as goalReached
	/// and SetVerification wraps it.
	/// </summary>
	protected Func<Mission2, bool> verification;
	private Caller _caller;

	public float goal;
	public string id;
	public string title;
	public string trigger;

	public string description;
	private string _lockId;
	public string type = "normal";
	private Mission2Data originalData;
	protected Mission2Data _data;
	private bool keepMax = true;
	public int level;
	public string group;
	private Mission2State initialState;
	private MissionSlot2 slot;


	protected bool hasCustomActivate;
	protected bool active;
	protected Action onStartGameplay;
	protected Action onEndGameplay;
	protected Action onPauseGameplay;
	protected Action onResumeGameplay;
	protected bool isPaused;

	private bool wasActive;
	public int tier;
	/// <summary>
	/// Set for 0.02 s after a trigger-driven Activate when preventPrematureDeactivation is on,
	/// turning Deactivate into a no-op for that window.
	/// </summary>
	private bool cannotBeDeactivated;
	private bool preventPrematureDeactivation;
	private int numCall;
	

	/// <summary>
	/// Registers with MissionMaster2 right away; a repeated id replaces the earlier mission in the
	/// id lookup while both stay in the list.
	/// </summary>
	public Mission2 (string id, string trigger = "", float goal = 1, int level = -1, string group = "", int tier = 1) {
		_data = new Mission2Data ();
		data.id = id;

		this.id = id;
		this.trigger = trigger;
		this.goal = goal;
		this.level = level;
		this.group = group;
		this.tier = tier;

		verification = goalReached;
		incrementVerification = (Mission2 x) => true;
		MissionMaster2.AddMission (this);

		// A negative level makes an achievement: slot -10, which FillList puts in the active list,
		// and a "submitAll" listener that pushes its data to the achievement callback. Other
		// levels are pickable missions with slot -100 whose pause and resume hooks call
		// PauseMission and ResumeMission.
		if (level > -1) {	
			data.slotIndex = -100;
			onResumeGameplay = ResumeMission;
			onPauseGameplay = PauseMission;
		} else {
			data.slotIndex = -10;
			MissionMaster2.caller.Listen ("submitAll", CallAchievement);
		}
	}

	/// <summary>
	/// When no host exists yet, creates it together with liveActions and the UpdateAll loop; the
	/// update is only queued here and reaches liveActions when Activate runs.
	/// </summary>
	public void AddUpdate(Action<Mission2> update) {
		if (_go == null) {
			_go = new GameObject().AddComponent<CoroutineHolder>();
			liveActions = new List<Action>();
			_go.StartCoroutine(UpdateAll());
			UnityEngine.Object.DontDestroyOnLoad(_go);
		}
		if (actions == null) {
			actions = new List<Action>();
		}
		actions.Add (() => update(this));
	}

	private static System.Collections.IEnumerator UpdateAll() {
		while (true) {
			yield return new WaitForEndOfFrame();
			// Iterates backwards over a copy taken up front and skips an action removed before its
			// turn, so an action that removes itself or another entry neither skips nor repeats one.
			Action[] all = liveActions.ToArray();
			int i = all.Length;
			while (i-- > 0) {
				if (liveActions.Contains(all[i])) {
					all[i]();
				}
			}
		}
	}

	protected void AddDelay(Action<Mission2> action, float time) {
		if (_go == null) {
			_go = new GameObject().AddComponent<CoroutineHolder>();
		}
		_go.StartCoroutine(DelayAction(time, () => action(this)));
	}

	private static System.Collections.IEnumerator DelayAction(float time, Action action) {
		yield return new WaitForSeconds (time);
		action ();
	}

	/// <summary>
	/// Achievement and selected count as active, so crossing into that pair activates and crossing
	/// out deactivates; moving between two states of the same kind changes no subscriptions.
	/// </summary>
	public Mission2State state {
		get {
			return data.state;
		}
		set {
			bool wasActive = data.state == Mission2State.achievement || data.state == Mission2State.selected;
			bool active = value == Mission2State.achievement || value == Mission2State.selected;

			if (wasActive && !active) {
				Deactivate ();
				BaseDeactivate ();
			} else if (!wasActive && active) {
				// With a custom activate trigger, activation waits for that trigger; only the base
				// set is switched on here.
				if (!hasCustomActivate) {
					Activate ();
				}
				BaseActivate ();
			}

			// Only available missions answer the GetAvailableMissions echo that
			// MissionMaster2.PickMission uses.
			if (data.state == Mission2State.available && value != Mission2State.available) {
				MissionMaster2.caller.CancelListenEcho<Mission2>("GetAvailableMissions", ReturnIfAvailable);
			} else if (data.state != Mission2State.available && value == Mission2State.available) {
				MissionMaster2.caller.ListenEcho<Mission2>("GetAvailableMissions", ReturnIfAvailable);
			}

			// Stored only after both transitions are compared, since both comparisons read
			// data.state as the old value.
			data.state = value;
		}
	}

	bool baseActive;

	private void BaseDeactivate () {
		if (baseActive) {
			if (baseCustomTriggers != null) {
				foreach (var toAdd in baseCustomTriggers) {
					MissionMaster2.caller.CancelListen(toAdd.Key, toAdd.Value);
				}
			}
			if (baseActions != null) {
				if (liveActions != null) {
					int i = baseActions.Count;
					while (i-- > 0) {
						liveActions.Remove(baseActions[i]);
					}
				}
			}

		} 
		baseActive = false;
	}

	private void BaseActivate () {
		if (!baseActive) {
			if (baseCustomTriggers != null) {
				foreach (var toAdd in baseCustomTriggers) {
					MissionMaster2.caller.Listen(toAdd.Key, toAdd.Value);
				}
			}
			if (baseActions != null) {
				if (liveActions == null) {
					liveActions = new List<Action> ();
				}
				int i = baseActions.Count;
				while (i-- > 0) {
					liveActions.Add(baseActions[i]);
				}
			}
		}
		baseActive = true;
	}


	public float progress {
		get {
			return data.progress;
		}
		// The value is clamped to 0..goal and dropped entirely when incrementVerification refuses;
		// an accepted value always runs Verify. Example: goal 5, progress 4, increment 3 gives 7,
		// stored as 5, and goalReached then reports the goal met.
		set {
			value = Mathf.Clamp(value, 0, goal);
			if (incrementVerification(this)) {
				data.progress = value;
				Verify ();
			}
		}
	}

	protected void Verify ()
	{
		// Captured before verification because Achieved switches the state to accomplished. A
		// completing achievement therefore deactivates and still reports through CallAchievement;
		// a completing selected mission gets UpdateProgress from Achieved and again from the
		// accomplished branch.
		bool actived = data.state == Mission2State.achievement;
		if (verification(this)) {
			Achieved();
		} 
		if (actived) {
			CallAchievement ();
		} else if (data.state == Mission2State.selected || data.state == Mission2State.accomplished) {
			caller.Call ("UpdateProgress");
		}
	}

	void CallAchievement() {
		if (MissionMaster2.UpdateAchievementCallback != null) {
			MissionMaster2.UpdateAchievementCallback(data);
		}
	}

	/// <summary>
	/// Events go to the paired slot's caller when one is set, otherwise to a private caller created
	/// on first use.
	/// </summary>
	public Caller caller {
		get {
			if (slot != null) {
				return slot.caller;
			}
			if (_caller == null) {
				_caller = new Caller ();
			}
			return _caller;
		}
	}

	public string lockId {
		get {
			return _lockId;
		}
	}

	public Mission2Data data {
		get {
			return _data;
		}
	}

	bool available {
		get {
			return state == Mission2State.available;
		}
	}

	public float amountLeft {
		get {
			return goal - progress;
		}
	}

	public float progressPercent {
		get {
			return progress / goal;
		}
	}

	/// <summary>
	/// Remembers whether the mission was active so ResumeMission reactivates only in that case; the
	/// base triggers and actions are switched off while paused either way.
	/// </summary>
	public void PauseMission() {
		isPaused = true;
		wasActive = active;
		if (active) {
			Deactivate();
		}
		BaseDeactivate ();
	}

	public void ResumeMission() {
		isPaused = false;
		if (wasActive) {
			Activate();
		}
		BaseActivate ();
	}

	/// <summary>
	/// Replaces any start hook set earlier, so call it before OnStartGameplay, which appends.
	/// Trigger-activated missions are also deactivated so they wait for their activation trigger
	/// again.
	/// </summary>
	public Mission2 ResetOnStartGameplay () {
		if (hasCustomActivate) {
			onStartGameplay = () => {Reset (); Deactivate();};
		} else {
			onStartGameplay = Reset;
		}

		return this;
	}

	/// <summary>
	/// Chains onto an existing start hook, earlier hooks running first; the end, pause and resume
	/// setters below replace instead.
	/// </summary>
	public Mission2 OnStartGameplay(Action<Mission2> action) {
		if (onStartGameplay == null) {
			onStartGameplay = () => action(this);
		} else {
			var act = onStartGameplay;
			onStartGameplay = () => {
				act();
				action(this);
			};
		}

		return this;
	}

	public Mission2 OnEndGameplay(Action<Mission2> action) {
		onEndGameplay = () => action(this);
		return this;
	}

	public Mission2 OnResumeGameplay(Action<Mission2> action) {
		onResumeGameplay = () => action(this);
		return this;
	}

	public Mission2 OnPauseGameplay(Action<Mission2> action) {
		onPauseGameplay = () => action(this);
		return this;
	}

	private Mission2 ReturnIfAvailable () {
		return available ? this : null;
	}

	/// <summary>
	/// Subscribes the custom triggers and the three forms of the mission trigger on
	/// MissionMaster2.caller, then moves its per-frame actions into liveActions; the active flag
	/// makes a second call a no-op.
	/// </summary>
	public virtual void Activate() {
		if (!active) {
			if (customTriggers != null) {
				foreach (var toAdd in customTriggers) {
					MissionMaster2.caller.Listen(toAdd.Key, toAdd.Value);
				}
			} 
			if (customTriggersFloat != null) {
				foreach (var toAdd in customTriggersFloat) {
					MissionMaster2.caller.Listen(toAdd.Key, toAdd.Value);
				}
			}

			// The bare trigger adds one, trigger+"ISUFFIX" adds a float and trigger+"SSUFFIX" sets
			// progress, matching MissionMaster2.Increment and Set.
			MissionMaster2.caller.Listen(trigger, OnIncrementOne);
			MissionMaster2.caller.Listen<float>(trigger + "ISUFFIX", OnIncrement);
			MissionMaster2.caller.Listen<float>(trigger + "SSUFFIX", OnSet);

			caller.Call("activate");
			active = true;
			if (hasCustomActivate && preventPrematureDeactivation) {
				cannotBeDeactivated = true;
				AddDelay(x => cannotBeDeactivated = false, 0.02f);
			}
			if (actions != null) {
				int i = actions.Count;
				while (i-- > 0) {
					liveActions.Add(actions[i]);
				}
			}
		}
	}

	void OnIncrementOne()
	{
		OnIncrement(1);
	}

	/// <summary>
	/// With keepMax, progress 3 and a set of 2 stays at 3; without it progress becomes 2. Either
	/// value still passes through the clamping progress setter.
	/// </summary>
	void OnSet(float set) {
		progress = keepMax ? Mathf.Max(set, progress) : set;
	}

	void OnIncrement(float inc) {
		if (isPaused) {
			return;
		}
		progress += inc;
	}

	/// <summary>
	/// Moving to accomplished leaves the active pair, so an achievement or selected mission
	/// deactivates here.
	/// </summary>
	public void Achieved() {
		state = Mission2State.accomplished;
		caller.Call ("UpdateProgress");
	}


	/// <summary>
	/// Removes the same delegates Activate added; does nothing when inactive or inside the
	/// post-activation window.
	/// </summary>
	public virtual void Deactivate() {
		if (cannotBeDeactivated) {
			return;
		}
		if (active) {
			if (customTriggers != null) {
				foreach (var toAdd in customTriggers) {
					MissionMaster2.caller.CancelListen(toAdd.Key, toAdd.Value);
				}
			} 
			if (customTriggersFloat != null) {
				foreach (var toAdd in customTriggersFloat) {
					MissionMaster2.caller.CancelListen(toAdd.Key, toAdd.Value);
				}
			}


			MissionMaster2.caller.CancelListen(trigger, OnIncrementOne);
			MissionMaster2.caller.CancelListen<float> (trigger + "ISUFFIX", OnIncrement);
			MissionMaster2.caller.CancelListen<float>(trigger + "SSUFFIX", OnSet);
			
			caller.Call ("deactivate");
			active = false;
			if (actions != null) {
				int i = actions.Count;
				while (i-- > 0) {
					liveActions.Remove(actions[i]);
				}
			}
		}
	}

	public Mission2 SetLock(string lockId) {
		this._lockId = lockId;
		state = Mission2State.locked;
		return this;
	}

	public Mission2 SetType(string type) {
		this.type = type;
		return this;
	}

	/// <summary>
	/// The new function receives the mission and the previous check's result, e.g. (m, ok) =&gt; ok
	/// &amp;&amp; !m.failed requires the goal to be met and the mission not failed.
	/// </summary>
	public Mission2 SetVerification(Func<Mission2, bool, bool> verification) {
		var act = this.verification;
		this.verification = x => verification(x, act(x));
		return this;
	}

	Func<Mission2, bool> incrementVerification;

	public Mission2 SetIncrementVerification(Func<Mission2, bool> verification) {
		incrementVerification = verification;
		return this;
	}

	public Mission2 SetDescription(string description) {
		this.description = description;
		return this;
	}


	/// <summary>
	/// Named float variables kept as parallel key/value lists on data; reading an unknown key
	/// creates it with 0, so a read can grow the lists.
	/// </summary>
	public float this[string i] {
		get {
			if (data.customVarsKeys == null) {
				data.customVarsKeys = new List<string>();
				data.customVarsValues = new List<float>();
			}
			int keyIndex = data.customVarsKeys.IndexOf(i);
			if (keyIndex == -1) {
				keyIndex = data.customVarsKeys.Count;
				data.customVarsKeys.Add(i);
				data.customVarsValues.Add(0);
			}
			return data.customVarsValues[keyIndex];
		}
		set {
			if (data.customVarsKeys == null) {
				data.customVarsKeys = new List<string>();
				data.customVarsValues = new List<float>();
			}
			int keyIndex = data.customVarsKeys.IndexOf(i);
			if (keyIndex == -1) {
				keyIndex = data.customVarsKeys.Count;
				data.customVarsKeys.Add(i);
				data.customVarsValues.Add(0);
			}
			data.customVarsValues[keyIndex] = value;
		} 
	}

	/// <summary>
	/// The activate trigger goes into the base set so it stays subscribed while the mission is
	/// inactive; the deactivate trigger goes into the normal set so it is heard only while active.
	/// </summary>
	public Mission2 SetActivateDeactivateTrigger(string activateTrigger, string deactivateTriggers, bool deactivateOnFinishGameplay = true, bool preventPrematureDeactivation = false) {
		SetCustomTriggerBase (activateTrigger, x => x.Activate ());
		SetCustomTrigger (deactivateTriggers, x => x.Deactivate ());
		hasCustomActivate = true;
		this.preventPrematureDeactivation = preventPrematureDeactivation;
		if (deactivateOnFinishGameplay) {
			OnEndGameplay (x => x.Deactivate ());
		}
		return this;
	}

	public Mission2 SetActivateTrigger(string activateTrigger, bool deactivateOnFinishGameplay = true, bool preventPrematureDeactivation = false) {
		SetCustomTriggerBase (activateTrigger, x => x.Activate ());
		hasCustomActivate = true;
		this.preventPrematureDeactivation = preventPrematureDeactivation;
		if (deactivateOnFinishGameplay) {
			OnEndGameplay(x => x.Deactivate());
		}
		return this;
	}
	
	public Mission2 SetDeactivateTrigger(string deactivateTriggers, bool activateOnBeginGameplay = true) {
		SetCustomTrigger (deactivateTriggers, x => x.Deactivate ());
		if (activateOnBeginGameplay) {
			OnStartGameplay(x => x.Activate());
		}
		return this;
	}

	public Mission2 SetTitle(string title) {
		this.title = title;
		return this;
	}

	public string picture;

	public Mission2 SetPicture(string picture) {
		this.picture = picture;
		return this;
	}

	public Mission2 SetResetTrigger(string trigger) {
		SetCustomTriggerBase (trigger, x => x.Reset ());
		return this;
	}

	public Mission2 SetKeepMax(bool keepMax) {
		this.keepMax = keepMax;
		return this;
	}

	public Mission2 SetVerificationUpdate(Action<Mission2> update) {
		AddUpdate (x => update(this));
		return this;
	}

	internal void SetCheck(Action<Mission2> checkCallback) {
		SetCustomTrigger (trigger + "CSUFFIX", checkCallback);
	}

	public virtual void Reset() {
		progress = 0;
	}

	/// <summary>
	/// Registering a key twice chains the callbacks in registration order. Activate reads the
	/// dictionary when it subscribes, so a trigger added to an already active mission is not heard
	/// until it is reactivated.
	/// </summary>
	public Mission2 SetCustomTrigger(string trigger, Action<Mission2> callback) {
		if (customTriggers == null) {
			customTriggers = new Dictionary<string, Action>();
		}
		if (customTriggers.ContainsKey(trigger)) {
			var act = customTriggers[trigger];
			customTriggers[trigger] = () => {
				act();
				callback(this);
			};
		} else {
			customTriggers.Add(trigger, () => callback(this));
		}
		return this;
	}

	protected Mission2 SetCustomTriggerBase(string trigger, Action<Mission2> callback) {
		if (baseCustomTriggers == null) {
			baseCustomTriggers = new Dictionary<string, Action>();
		}
		if (baseCustomTriggers.ContainsKey(trigger)) {
			var act = baseCustomTriggers[trigger];
			baseCustomTriggers[trigger] = () => {
				act();
				callback(this);
			};
		} else {
			baseCustomTriggers.Add(trigger, () => callback(this));
		}
		return this;
	}

	protected virtual bool goalReached(Mission2 mission) {
		return mission.progress >= mission.goal;
	}

	public void SetSlot(int slot) {
		data.slotIndex = slot;
	}

	/// <summary>
	/// A level of exactly -1 starts as an achievement and anything else as available; the resulting
	/// data is snapshotted for CompleteReset.
	/// </summary>
	internal void Initialize() {
		if (level == -1) {
			state = Mission2State.achievement;
		} else {
			state = Mission2State.available;
		}
		initialState = state;
		originalData = new Mission2Data();
		originalData.CopyFrom (data);
	}

	/// <summary>
	/// The old state is written back into the swapped-in data before the state setter runs, so the
	/// setter sees the real transition and activates or deactivates correctly. After this, _data
	/// is a fresh copy of originalData.
	/// </summary>
	public void CompleteReset () {
		Mission2State tempSTate = _data.state;
		Mission2State tempState2 = originalData.state;
		_data = new Mission2Data ();
		_data.CopyFrom (originalData);
		data.state = tempSTate;
		state = tempState2;
	}

	/// <summary>
	/// Adopts the given instance rather than copying it, so later progress lands in the caller's
	/// object; the state swap works as in CompleteReset.
	/// </summary>
	public void SetData(Mission2Data data) {
		Mission2State tempState = _data.state;
		Mission2State tempState2 = data.state;
		this._data = data;
		data.state = tempState;
		state = tempState2;
	}


	internal void GetCollected() {
		// Slot -2 keeps FillList from listing the mission again; the slot link is dropped only
		// after Collected has been sent through it.
		data.slotIndex = -2;
		state = Mission2State.finished;
		Debug.Log ("GetCollected");
		caller.Call ("Collected");
		MissionMaster2.FinishMission (this);
		slot = null;
	}

	public void CallPause () {
		if (onPauseGameplay != null) {
			onPauseGameplay();
		}
	}

	public void CallResume () {
		if (onResumeGameplay != null) {
			onResumeGameplay();
		}
	}

	public void CallEndGameplay () {
		if (onEndGameplay != null) {
			onEndGameplay ();
		}
	}

	public void CallBeginGameplay () {
		if (isPaused) {
			CallResume();
		}
		if (onStartGameplay != null) {
			onStartGameplay ();
		}
	}

	public void PairWithSlot(MissionSlot2 slot) {
		this.slot = slot;
		slot.mission = this;
	}

	/// <summary>
	/// Adds an extra increment source that is heard only while active; Dictionary.Add throws if
	/// either key is already registered.
	/// </summary>
	public Mission2 AddProgressTrigger(string p) {
		if (customTriggersFloat == null) {
			customTriggersFloat = new Dictionary<string, Action<float>>();
		}
		if (customTriggers == null) {
			customTriggers = new Dictionary<string, Action>();
		}
		customTriggersFloat.Add(p + "ISUFFIX", OnIncrement);
		customTriggers.Add(p, OnIncrementOne);
		return this;
	}


	/// <summary>
	/// Failing marks the mission and deactivates it; by default the mark is cleared at each
	/// gameplay start.
	/// </summary>
	public Mission2 SetFailTrigger (string trigger, bool unfailOnStartGameplay = true) {
		SetCustomTrigger (trigger, FailMission);
		if (unfailOnStartGameplay) {
			OnStartGameplay(UnfailMission);
		}
		return this;
	}

	public Mission2 SetUnfailTrigger (string trigger) {
		SetCustomTrigger (trigger, UnfailMission);
		return this;
	}

	protected void UnfailMission (Mission2 obj)
	{
		failed = false;
		caller.Call ("UpdateProgress");
	}

	protected void FailMission (Mission2 obj)
	{
		failed = true;
		caller.Call ("UpdateProgress");
		Deactivate ();
	}

	/// <summary>
	/// Adds a base per-frame check, live across activate cycles, that activates or deactivates the
	/// mission to match the result of action.
	/// </summary>
	internal Mission2 SetActivateDeactivateUpdate(Func<Mission2, bool> action) {
		if (baseActions == null) {
			baseActions = new List<Action>(); 
		}
		baseActions.Add (() => CheckIfActiveUpdate(action));
		return this;
	}

	private void CheckIfActiveUpdate (Func<Mission2, bool> action) {
		if (action(this) != active) {
			if (active) {
				Deactivate();
			} else {
				Activate ();
			}
		}
	}
}

[System.Serializable]
public class Mission2Data {

	public float progress;
	public Mission2State state;
	public string id;

	public List<string> customVarsKeys;
	public List<float> customVarsValues;

	/// <summary>
	/// -100 for pickable missions without a slot, -10 for achievements, -2 after collection, 0 or
	/// above for a slot; FillList lists the last two kinds.
	/// </summary>
	public int slotIndex = -100;

	/// <summary>
	/// Copies the four scalar fields; the custom variable lists on this object are left as they
	/// are.
	/// </summary>
	internal void CopyFrom (Mission2Data originalData)
	{
		progress = originalData.progress;
		state = originalData.state;
		id = originalData.id;
		slotIndex = originalData.slotIndex;
	}
}
