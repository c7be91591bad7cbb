using UnityEngine;

/// <summary>
/// A named time-scale request with optional real-time duration and fade in and out; realDuration of
/// -1 means it never expires.
/// </summary>
[System.Serializable]
public struct TimeScaleMod
{
	// NOTE: The main difference between Average and Multiply is obvious... 
	// but you may not be aware that a single mod of both Multiply and Average
	// will function exactly the same. THERE IS CRAZY STUFF ABOUT OVERRIDE ON BASED ON THIS assumption.
	// The trouble comes when you have a combination of Multiply and Average 
	// to get TImeScaleMods of the same value.
	// Read the TimeUtils comments about these "gotchas"
	public enum ApplyMode
	{
		Multiply,
		Average,
		Override
	}

	public string name;
	public float timeScale;
	public ApplyMode applyMode;
	public float realDuration;
	public float fadeInRealDuration;
	public float fadeOutRealDuration;
	public float currentRealTime;
	

	public TimeScaleMod(string name, float timeScale, ApplyMode applyMode)
	{
		this.name = name;
		this.timeScale = timeScale;
		this.applyMode = applyMode;
		realDuration = -1;
		fadeInRealDuration = 0;
		fadeOutRealDuration = 0;
		currentRealTime = 0;
	}

	public TimeScaleMod(string name, float timeScale, ApplyMode applyMode, float fadeInRealDuration)
	{
		this.name = name;
		this.timeScale = timeScale;
		this.applyMode = applyMode;
		this.fadeInRealDuration = fadeInRealDuration;
		realDuration = -1;
		fadeOutRealDuration = 0;
		currentRealTime = 0;
	}

	public TimeScaleMod(string name, float timeScale, ApplyMode applyMode, float realDuration, float fadeInRealDuration, float fadeOutRealDuration)
	{
		this.name = name;
		this.timeScale = timeScale;
		this.applyMode = applyMode;
		this.realDuration = realDuration;
		this.fadeInRealDuration = fadeInRealDuration;
		this.fadeOutRealDuration = fadeOutRealDuration;
		currentRealTime = 0;
	}
	
	public float GetTimeScale()
	{
		// During fade-in the scale moves from 1 toward timeScale, e.g. target 0.2 half way in
		// gives 0.6.
		if (fadeInRealDuration != 0 && currentRealTime < fadeInRealDuration) {
			var percentComplete = currentRealTime/fadeInRealDuration;
			return Mathf.Lerp(1f, timeScale, percentComplete);
		}else if (fadeOutRealDuration != 0 && currentRealTime > realDuration-fadeOutRealDuration) {
			var percentComplete = (currentRealTime-(realDuration-fadeOutRealDuration))/fadeOutRealDuration;
			return Mathf.Lerp(timeScale, 1f, percentComplete);
		}else {
			return timeScale;
		}
	}
}
