using UnityEngine;
using System.Collections;
using ElvaRen.Framework;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Combines time-scale mods and time stoppers into Time.timeScale, scaling Time.fixedDeltaTime with
/// it, and tracks level-load and real frame times.
/// </summary>
public class TimeUtils : MonoSingleton<TimeUtils>
{
	//	cleanDeltaTime				-	deltaTime divided by timeScale to attempt to get pure deltaTime (ignoring timeScale)

	float _timeSinceLevelLoad;
	float _realTimeSinceLevelLoad;
	float _initialFixedDeltaTime = -1;

	List<TimeScaleMod> mods = new List<TimeScaleMod>();
	List<string> modNames = new List<string>();

	List<string> timeStoppers = new List<string>();


	protected override void Awake ()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		Initialize();
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		//restore fixed delta time
		if (_initialFixedDeltaTime != -1) {
			Time.fixedDeltaTime = _initialFixedDeltaTime;
		}
	}
	public static bool IsTimeStopped { get { return Instance.timeStoppers.Count > 0; } }

	List<float> frameTimes = new List<float>();

	void Initialize()
	{
		if (_initialFixedDeltaTime == -1) {
			// Dividing by the current timeScale records the fixed step for a scale of 1, e.g. 0.01
			// at scale 0.5 gives 0.02.
			_initialFixedDeltaTime = Time.fixedDeltaTime / Time.timeScale;
		}
	}

	public static float fps = 0;

	void Update()
	{
		float currentFrameTime = realDeltaTime; // real time between this frame and last frame, reflecting the true frame rate
		// Keeps a rolling window of the last 10 real frame times, so fps is the inverse of their
		// mean.
		frameTimes.Add( currentFrameTime ); if ( frameTimes.Count > 10) frameTimes.RemoveAt(0);
		fps = 1f/MathUtils.Average(frameTimes);
		_realTimeSinceLevelLoad += deltaTimeIgnoreTimescale;

		if (Time.deltaTime > Time.maximumDeltaTime) {
			Debug.LogWarning("Update.  Deltatime is larger than maximumDeltaTime. WEIRD!!");
		}
	}

	void LateUpdate()
	{
		_timeSinceLevelLoad += Time.deltaTime;

		// On the first frame the mods are applied at end of frame instead, so scripts that already
		// read time this frame are not disturbed.
		if (Time.frameCount < 2) {
			//in the first frame timeScaleMods haven't been updated yet for this frame and so will equal Time.timeScale = 1f; regardless of initial timeScale mods
			//we need to ninja update them at the last possible time without breaking them (aka, at the end of our frame, 
			//after all other scripts that could use time will have already used the wrong time
			StartCoroutine(UpdateTimeScaleMods_Coroutine());
		}else{
			UpdateTimeScaleMods();
		}

		if (Time.deltaTime > Time.maximumDeltaTime) {
			Debug.LogWarning("LateUpdate.  Deltatime is larger than maximumDeltaTime. WEIRD!!");
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		_realTimeSinceLevelLoad = 0;
		_timeSinceLevelLoad = 0;
	}

	IEnumerator UpdateTimeScaleMods_Coroutine()
	{
		yield return new WaitForEndOfFrame();
		UpdateTimeScaleMods();
	}

	void UpdateTimeScaleMods()
	{
		// While any stopper is held, only the zero scale is written and mod timers do not advance.
		if (timeStoppers.Count > 0) {
			//only spam timeScale if it should be 0.  The reason we do this is to not override other components timeScale = 0 spams on accident if they stop time.
			Time.timeScale = 0f;
			return;
		}

		float averageCount = 0f;
		float averageTimeScale = 0f;
		float multiplyTimeScale = 1f;
		float overrideTimeScale = -1;

		// Walks backwards so expired mods can be removed in place; mods and modNames share indices
		// and must be removed together.
		for (int i = mods.Count-1; i >= 0; i--) {
			TimeScaleMod mod = mods[i];
			// Mods are structs, so the advanced timer has to be written back into the list.
			mod.currentRealTime += deltaTimeIgnoreTimescale;
			mods[i] = mod;

			if (mod.realDuration != -1 && mod.currentRealTime >= mod.realDuration) {
				//duration scale expired
				modNames.RemoveAt(i);
				mods.RemoveAt(i);
			}else if (mod.applyMode == TimeScaleMod.ApplyMode.Average) {
				//AVERAGE we average the mods together to get the modtimeScale
				averageTimeScale += mod.GetTimeScale();
				averageCount++;
			}else if (mods[i].applyMode == TimeScaleMod.ApplyMode.Multiply) {
				//MULTIPLY we multiply the mods together to get the modTimeScale
				multiplyTimeScale *= mod.GetTimeScale();
			}else if (mods[i].applyMode == TimeScaleMod.ApplyMode.Override) {
				//OVERRIDE we use the last found modTimeScale override as the modTimeScale
				if (overrideTimeScale != -1) {
					// if overrideTimeScale is already set (i.e. second occurrance of override)
					var scale = mod.GetTimeScale();
					if (scale != overrideTimeScale) {
						// however if that second occurrance has a different scale than the first, report it.
						//there can only be one override.... so if you set more than one you need 
						//to make sure they are exactly the same or things will get weird!!

						var str = string.Empty;
						for (int j = 0; j < mods.Count; j++) {
							if (mods[j].applyMode == TimeScaleMod.ApplyMode.Override)
								str += mods[j].name + "-"+ mods[j].GetTimeScale() + ", ";
						}
						Debug.LogError("TimeUtils has more than one Override enabled mod and they have DIFFERENT SCALES!!.\n"+str+"\nTHIS IS VERY VERY UNFORTUNATE!! FIX IT!!");

					}
				}
				overrideTimeScale = mod.GetTimeScale();
			}
		}
		// Any Override mod wins outright; otherwise the mean of Average mods is multiplied by the
		// product of Multiply mods, e.g. Average 0.5 and 1.0 with Multiply 0.5 gives 0.375.
		if (overrideTimeScale != -1) {
			//override time if there is an overrideTimeScaleMod active
			SetTimeScaleWithFixedFramerate(overrideTimeScale);
		}else {
			//otherwise set timeScale with the averageTimeScale and multiplyTimeStale together
			if (averageCount != 0f) averageTimeScale /= averageCount;
			else averageTimeScale = 1f;

			SetTimeScaleWithFixedFramerate(averageTimeScale * multiplyTimeScale);
		}
	}
	
	//how long it has been since the most recent level load (scene change)
	public static float timeSinceLevelLoad { get { return Instance._timeSinceLevelLoad; } }
	
	//how long it has been since the most recent level load (scene change) in real seconds ignoring timeScale (which is usually 1 even in slow mo)
	public static float realTimeSinceLevelLoad { get { return Instance._realTimeSinceLevelLoad; } }

	private static int lastFrameCalled = 0;
	private static float lastTimeSinceStartup = 0;
	private static float currentDeltaTime = 0;

	//how much time it really happened since the last frame ignoring timeScale, pauses, and maximumDeltaTime limit
	public static float realDeltaTime { 
		get { 
			// Computed at most once per frame, so every caller within one frame sees the same
			// value.
			if (lastFrameCalled != Time.frameCount) {
				// Divides by the frames elapsed, so reads skipped for several frames still give a
				// per-frame average.
				currentDeltaTime = ( Time.realtimeSinceStartup - lastTimeSinceStartup)/(Time.frameCount - lastFrameCalled);
				lastFrameCalled = Time.frameCount;
				lastTimeSinceStartup = Time.realtimeSinceStartup;
			}
			return currentDeltaTime;
		} 
	}

	//deltaTime for the actual frame but ingnores pausing
	public static float deltaTimeIgnoreTimescale { get { return Mathf.Min(realDeltaTime,Time.maximumDeltaTime); } }

	public static float realDeltaTimePauseOnTimeStop { get {
			if (Instance.timeStoppers.Count > 0) return 0;
			return realDeltaTime; } }

	public static float deltaTimeIgnoreTimescalePauseOnTimeStop { get {
			if (Instance.timeStoppers.Count > 0) return 0;	
			return Mathf.Min(realDeltaTime,Time.maximumDeltaTime); } }

	//deltadt ime divided by timeScale to account for the timeScale change and get real dt
	public static float cleanDeltaTime { get { return Time.timeScale == 0 ? 0 : Time.deltaTime/Time.timeScale; } }

	private static void SetTimeScaleWithFixedFramerate(float timeScale)
	{
		if (timeScale < 0) {
			Debug.LogError("TimeUtils is trying to set a negative timeScale: "+timeScale+"  - THIS IS NOT ALLOWED!! Check the callstack and find the culprit");
			return;
		}
		// A zero scale would give a zero fixed step, so physics steps are pushed to infinity
		// instead.
		if (Instance._initialFixedDeltaTime * timeScale != 0) {
			Time.fixedDeltaTime = Instance._initialFixedDeltaTime * timeScale;
		}else{
			Time.fixedDeltaTime = Mathf.Infinity;
		}
		Time.timeScale = timeScale;
	}


	/// <summary>
	/// Stoppers are counted per name, duplicates included; the pause message is sent only for the
	/// first stopper.
	/// </summary>
	public static void AddStopTime(string name)
	{
		Instance.timeStoppers.Add(name);
		Time.timeScale = 0f;
		MessageSystem.Send( new TimeMessages.TimeStopped(), null ); 		//System Message  - dispatched to indicate time should stop in UI.
		if (Instance.timeStoppers.Count == 1) {
			MessageSystem.Send( new ElvaRen.Messages.Tentacles2Touch.Analytics.PauseGame(), null );
		}
	}

	/// <summary>
	/// Removes every entry with this name; time restarts only when the last stopper goes away.
	/// </summary>
	public static void RemoveStopTime(string name)
	{
		var wasTimeStopped = IsTimeStopped;
		for (int i = Instance.timeStoppers.Count-1; i >= 0; i--) {
			if (Instance.timeStoppers[i] == name) {
				Instance.timeStoppers.RemoveAt(i);
			}
		}
		if (wasTimeStopped && Instance.timeStoppers.Count == 0) {
			// once all time stoppers are removed..
			Instance.UpdateTimeScaleMods();
			MessageSystem.Send( new TimeMessages.TimeStarted(), null ); 		//System Message  - dispatched to indicate time should start again in UI.
			MessageSystem.Send( new ElvaRen.Messages.Tentacles2Touch.Analytics.UnpauseGame(), null );
		}
	}

	/// <summary>
	/// Updates the first matching mod in place, keeping its elapsed time, or adds it if no mod has
	/// this name.
	/// </summary>
	public static void ModifyTimeScaleMod( TimeScaleMod mod ) 
	{
		for (int i = Instance.mods.Count-1; i >= 0; i--) {
			if (Instance.mods[i].name == mod.name) {
				var currentMod = Instance.mods[i];
				currentMod.timeScale = mod.timeScale;
				currentMod.applyMode = mod.applyMode;
				currentMod.realDuration = mod.realDuration;
				currentMod.fadeInRealDuration = mod.fadeInRealDuration;
				currentMod.fadeOutRealDuration = mod.fadeOutRealDuration;
				Instance.mods[i] = currentMod;

				return;
			}
		}
		AddTimeScaleMod( mod );
	}
	
	public static void AddTimeScaleMod(string name, float timeScale, TimeScaleMod.ApplyMode applyMode)
	{
		AddTimeScaleMod( new TimeScaleMod( name, timeScale, applyMode ) );
	}

	public static void AddTimeScaleMod(string name, float timeScale, TimeScaleMod.ApplyMode applyMode, float fadeInRealDuration)
	{
		AddTimeScaleMod( new TimeScaleMod( name, timeScale, applyMode, fadeInRealDuration ) );
	}

	public static void AddTimeScaleMod(string name, float timeScale, TimeScaleMod.ApplyMode applyMode, float realDuration, float fadeInRealDuration, float fadeOutRealDuration)
	{
		AddTimeScaleMod( new TimeScaleMod( name, timeScale, applyMode, realDuration, fadeInRealDuration, fadeOutRealDuration ) );
	}

	/// <summary>
	/// A name is held by at most one mod, so adding under an existing name replaces it and restarts
	/// its timer.
	/// </summary>
	static void AddTimeScaleMod( TimeScaleMod mod )
	{
		if (Instance.modNames.Contains(mod.name)) {
			RemoveTimeScaleMod(mod.name);
		}

		Instance.modNames.Add(mod.name);
		Instance.mods.Add( mod );
	}

	public static void RemoveTimeScaleMod(string name)
	{
		for (int i = Instance.mods.Count-1; i >= 0; i--) {
			if (Instance.mods[i].name == name) {
				Instance.mods.RemoveAt(i);
				Instance.modNames.RemoveAt(i);
			}
		}
	}

	public static void RemoveTimeScaleMod(string name, float fadeOutRealDuration)
	{
		for (int i = Instance.mods.Count-1; i >= 0; i--) {
			if (Instance.mods[i].name == name) {
				var mod = Instance.mods[i];
				// Ends the mod after the fade, which GetTimeScale uses to blend back to 1.
				mod.realDuration = mod.currentRealTime + fadeOutRealDuration;
				mod.fadeOutRealDuration = fadeOutRealDuration;
				Instance.mods[i] = mod;
			}
		}
	}
	
	public static void FlushTimeScaleMods()
	{
		Instance.mods.Clear();
		Instance.modNames.Clear();
		Instance.UpdateTimeScaleMods();
	}

	public static void FlushTimeStoppers()
	{
		var wasTimeStopped = IsTimeStopped;
		Instance.timeStoppers.Clear();
		// The scale is reset before mods are reapplied, so it never stays at zero.
		Time.timeScale = 1f;
		Instance.UpdateTimeScaleMods();
		if (wasTimeStopped && Instance.timeStoppers.Count == 0) {
			MessageSystem.Send( new TimeMessages.TimeStarted(), null ); 		//System Message  - dispatched to indicate time should start again in UI.
		}
	}
}
