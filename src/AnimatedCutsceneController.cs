/*
 * Plays a cutscene made of animation clips laid end to end, driving the clips, camera shots,
 * subtitles and audio cues from one play clock. PlayCutscene stops game time with a time scale
 * override and starts the clock. Update advances the clock and calls SetAnimationTime, which seeks
 * every clip, enables the baked camera shot covering that time and picks the subtitle. When the
 * clock passes totalDuration the clips are reset and Ended is sent. Game time resumes once the
 * clock also passes removePauseTimeOffset. Camera shots come from activeCameraCurve and must be
 * baked into bakedCameras before play.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.CutsceneMessages;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Controls playback and rendering of animations and cut scenes of animation
/// </summary>
public class AnimatedCutsceneController : MonoBehaviour
{
    /// <summary>
    /// Curve keyed by time whose rounded value is an index into cameras; BakeCameraTimingFromCurve
    /// turns its keys into shots.
    /// </summary>
    public AnimationCurve activeCameraCurve;

    public CutsceneCamera[] cameras;

    /// <summary>
    /// Shots built from the curve; only these enable a camera during playback, so they must be
    /// baked again after the curve or the cameras change.
    /// </summary>
    [HideInInspector]
    public CutsceneCamera[] bakedCameras;

    [HideInInspector]
    public int activeCamera = 0;

    public CutsceneAnimation[] animations;
    public float fastForwardSpeed = 10.0f;

    private bool isPlaying = false;
    /// <summary>
    /// Play clock in seconds from the cutscene start, advanced with
    /// TimeUtils.deltaTimeIgnoreTimescalePauseOnTimeStop while the game time scale is overridden to
    /// zero.
    /// </summary>
    public float animationPlayTime = 0.0f;

    /// <summary>
    /// Sum of every clip's startOffset plus its duration, filled by UpdateTotalDuration when play
    /// starts.
    /// </summary>
    public float totalDuration = 0.0f;
    public FabricAudioEventTrigger fastForwardStarted, fastForwardEnded, skipEvent;

    /// <summary>
    /// Extra seconds after totalDuration before the pause ends; e.g. totalDuration 9 and offset 0.5
    /// keep game time stopped, with the last frame held, until the clock reads 9.5.
    /// </summary>
    public float removePauseTimeOffset = 0.0f;

    /// <summary>
    /// Makes the end-of-pause block run once per play; reset by PlayCutscene and Reset.
    /// </summary>
    private bool removedStopTimeMod = false;
    /// <summary>
    /// Set when the clips finished before the pause could be lifted, so Ended is held back while
    /// the clock keeps running.
    /// </summary>
    private bool waitingToResume = false;
    public CutsceneSubtitle[] Subtitles;
    public UILabel SubtitlesLable;
    public AnimatedPanel SkipButton;

    void Awake()
    {
        // Every camera starts off; after this only the shots that SetAnimationTime enables for the
        // current time render.
        for (int i = 0; i < cameras.Length; ++i)
            cameras[i].associatedCamera.enabled = false;

    }

    void Start()
    {
        MessageSystem.Send(new Loaded(this));
    }

    void Update()
    {
        UpdateCutscene();
    }

    private void UpdateCutscene()
    {
        // Does nothing until PlayCutscene sets isPlaying; a finished cutscene keeps returning here
        // once the pause is lifted, until Reset or PlayCutscene.
        if (!isPlaying && !waitingToResume)
            return;

        //Force it to be done! (since its not time scale dependent we can't rely on Time.deltaTime)
        if (isPlaying && animationPlayTime >= totalDuration)
        {
            // While the pause still holds, Ended waits until time resumes, as its listener may tear
            // the cutscene down.
            waitingToResume = !removedStopTimeMod && animationPlayTime < totalDuration + removePauseTimeOffset;
            // With removePauseTimeOffset 0 the condition is false on the end frame, so Ended goes
            // out here and the block below lifts the pause in the same frame.
            if (!waitingToResume)
                MessageSystem.Send(new Ended(this));

            isPlaying = false;
            // Rewinding every clip also re-arms its start and end audio cues for the next play.
            for (int i = 0; i < animations.Length; i++)
            {
                animations[i].Reset();
            }
        }

        // Reached once the clock passes total plus offset, either by playing on or because
        // SkipToEnd jumped there; unregistering input keeps later input from reopening the skip
        // button.
        if (!removedStopTimeMod && animationPlayTime >= totalDuration + removePauseTimeOffset)
        {
            MessageSystem.Send(new TimeResumed());
            TimeUtils.RemoveTimeScaleMod("CutscenePlaying");
            MessageSystem.UnRegister<AnyInput>(OnAnyInput);
            SkipButton.Close();
            removedStopTimeMod = true;
            // Sends the Ended held back at the end of the clips, now after time has resumed.
            if (waitingToResume)
            {
                waitingToResume = false;
                MessageSystem.Send(new Ended(this));
            }
        }

        // isPlaying may have been cleared just above; after the end only the clock advances, so the
        // last frame holds until the pause is lifted.
        if (!isPlaying)
        {
            if (waitingToResume)
                animationPlayTime += TimeUtils.deltaTimeIgnoreTimescalePauseOnTimeStop;
            return;
        }

        animationPlayTime += TimeUtils.deltaTimeIgnoreTimescalePauseOnTimeStop;

        SetAnimationTime(animationPlayTime);
    }

    /// <summary>
    /// Returns the first clip whose window, from the summed length of the earlier clips up to its
    /// endTime, holds the play time; e.g. lengths 3 and 6 give [0,3) and [3,9). endTime is set by
    /// UpdateTotalDuration, and past the last window the result is null.
    /// </summary>
    CutsceneAnimation GetCurrentAnimation()
    {
        float accumulateTime = 0.0f;
        for (int i = 0; i < animations.Length; ++i)
        {
            if (animationPlayTime >= accumulateTime && animationPlayTime < animations[i].endTime)
            {
                return animations[i];
            }

            accumulateTime += animations[i].animation.Duration + animations[i].startOffset;
        }

        return null;
    }

    public void SkipToEnd()
    {
        // Moves only forward, to the point where the pause ends, so the next Update sends Ended
        // and resumes time in one frame because waitingToResume evaluates false there.
        if (animationPlayTime < totalDuration + removePauseTimeOffset)
        {
            animationPlayTime = totalDuration + removePauseTimeOffset;
            SetAnimationTime(animationPlayTime);
        }
        skipEvent.PostEvent();
        // Input no longer reopens the skip button, which closes at once instead of animating.
        MessageSystem.UnRegister<AnyInput>(OnAnyInput);
        MessageSystem.Send(new IntroSkip());
        SkipButton.CloseImmidiate();
    }

    void OnAnyInput(AnyInput message)
    {
        SkipButton.Open();
    }

    public void BakeCameraTimingFromCurve()
    {
        List<CutsceneCamera> tempCameraList = new List<CutsceneCamera>();
        // With three cameras, keys (0, 1.2), (4, 0) and (9, 5) give camera 1 from 0 for 4 s,
        // camera 0 from 4 for 5 s and camera 2 from 9 on, since 1.2 rounds to 1 and 5 clamps to
        // the last index.
        for (int i = 0; i < activeCameraCurve.keys.Length; i++)
        {
            CutsceneCamera camera = cameras[Mathf.Clamp(Mathf.RoundToInt(activeCameraCurve.keys[i].value), 0, cameras.Length - 1)];
            float startTime = activeCameraCurve.keys[i].time;
            // The shot from the last key never ends.
            float duration = Mathf.Infinity;
            if ((i + 1) < activeCameraCurve.keys.Length)
            {
                duration = activeCameraCurve.keys[i + 1].time - startTime;
            }

            CutsceneCamera CameraShot = new CutsceneCamera(camera, startTime, duration);

            tempCameraList.Add(CameraShot);

        }

        bakedCameras = tempCameraList.ToArray();
    }

    public void SetAnimationTime(float globalTime)
    {
        // Rounded curve value at this time, e.g. 1.4 gives 1; which camera is enabled is decided
        // by the baked shots below.
        activeCamera = Mathf.RoundToInt(activeCameraCurve.Evaluate(globalTime));

        // All cameras go off first so that only shots covering globalTime are switched back on.
        for (int i = 0; i < cameras.Length; ++i)
            cameras[i].associatedCamera.enabled = false;

        for (int i = 0; i < bakedCameras.Length; ++i)
            bakedCameras[i].SetGlobalTime(globalTime);

        float accumulateTime = 0.0f;
        // Each clip gets time measured from the end of the clips before it; e.g. slot lengths 3
        // and 6 at global time 5 give 5 to the first clip and 2 to the second.
        for (int i = 0; i < animations.Length; ++i)
        {
            float animTime = Mathf.Clamp(globalTime - accumulateTime, float.MinValue, float.MaxValue);
            animations[i].SetTime(animTime);

            accumulateTime += animations[i].animation.Duration + animations[i].startOffset;
        }

        // Cleared first so a time outside every subtitle window shows no text; the first window
        // holding the time, start inclusive and end exclusive, wins.
        SubtitlesLable.text = string.Empty;
        for (int i = 0; i < Subtitles.Length; ++i)
        {
            if(globalTime >= Subtitles[i].StartTime && globalTime < Subtitles[i].EndTime)
            {
                SubtitlesLable.text = Subtitles[i].Subtitle.Text;
                break;
            }
        }
    }

    public void PlayCutsceneLoadingTransitionOut()
    {
        // Game time stays stopped while waiting for the loading transition; the handler removes
        // this stop by the same key before playing.
        TimeUtils.AddStopTime("CutsceneWaitingForLoadingTransitionOut");
        MessageSystem.Register<TransitionOut>(OnLoadingTransitionOutPlayCutscene, this.gameObject);
    }

    void OnLoadingTransitionOutPlayCutscene(TransitionOut message)
    {
        TimeUtils.RemoveStopTime("CutsceneWaitingForLoadingTransitionOut");
        // Unregistered so only the first TransitionOut starts the cutscene.
        MessageSystem.UnRegister<TransitionOut>(OnLoadingTransitionOutPlayCutscene);
        PlayCutscene();
    }

    /// <summary>
    /// Returns to the first frame without playing; clearing both end-of-play flags stops
    /// UpdateCutscene from doing further work.
    /// </summary>
    public void Reset()
    {
        removedStopTimeMod = false;
        waitingToResume = false;
        animationPlayTime = 0.0f;
        isPlaying = false;
        SetAnimationTime(0);
    }

    /// <summary>
    /// Starts playing the cutscene from the beginning and pauses game time while it plays.
    /// </summary>
    public void PlayCutscene()
    {
        // Overrides the game time scale to zero under the key that UpdateCutscene removes once
        // play ends.
        TimeUtils.AddTimeScaleMod("CutscenePlaying", 0, TimeScaleMod.ApplyMode.Override);
        // Recomputed at every start so each clip's endTime and totalDuration match the current
        // clip list.
        UpdateTotalDuration();
        removedStopTimeMod = false;
        animationPlayTime = 0.0f;

        isPlaying = true;

        this.gameObject.SetActive(true);

        // The skip button starts hidden and opens on the first input.
        SkipButton.CloseImmidiate();
        MessageSystem.Register<AnyInput>(OnAnyInput, this.gameObject);

        MessageSystem.Send(new IntroShown());
    }

    public void UpdateTotalDuration()
    {
        float _totalTime = 0.0f;

        // Durations 3 and 5 with offsets 0 and 1 give endTimes 3 and 9 and a total of 9; null
        // entries add nothing.
        for (int i = 0; i < animations.Length; ++i)
        {
            if (animations[i] == null)
                continue;

            _totalTime += animations[i].animation.Duration + animations[i].startOffset;
            animations[i].endTime = _totalTime;
        }

        totalDuration = _totalTime;
    }
}

/// <summary>
/// One clip in the sequence; startOffset delays it within its slot, and SetTime posts audio cues
/// when local time first crosses set points.
/// </summary>
[Serializable]
public class CutsceneAnimation
{
    public string name;
    public ScrubbingAnimation animation;
    public float startOffset = 0.0f;

    [HideInInspector]
    public float endTime = 0.0f;

    public FabricAudioEventTrigger clipStartAudioEvent, clipEndAudioEvent;

    /// <summary>
    /// -1 means no time has been set since Reset, so a first SetTime at or past a threshold fires
    /// that cue.
    /// </summary>
    float lastSetTime = -1.0f;

    float AnimationEndTime
    {
        get { return animation.Duration; }
    }

    /// <summary>
    /// Seeking to 0 before restoring -1 leaves the clip on its first frame and re-arms both cues.
    /// </summary>
    public void Reset()
    {
        SetTime(0.0f);
        lastSetTime = -1.0f;
    }

    public void SetTime(float time)
    {
        // Cues fire only on a forward crossing: the start cue when local time reaches startOffset,
        // the end cue when it reaches animation.Duration; scrubbing backwards fires neither.
        if (lastSetTime < startOffset && time >= startOffset)
            clipStartAudioEvent.PostEvent();

        if (lastSetTime < animation.Duration && time >= animation.Duration)
            clipEndAudioEvent.PostEvent();

        // Before startOffset the clip is not seeked, so it keeps its last set pose.
        if (time >= startOffset)
            animation.SetTime(time - startOffset);

        lastSetTime = time;
    }
}

[Serializable]
public class CutsceneSubtitle
{
    public LocalizedString Subtitle;
    public float StartTime;
    public float EndTime;
}

/// <summary>
/// Defines a camera for rendering in a cut-scene.
/// </summary>
[Serializable]
public class CutsceneCamera
{
    public string name;

    public Camera associatedCamera;
    public ScrubbingAnimation animation;
    public float startOffset = 0.0f;

    /// <summary>
    /// Shot window in global time; duration is Infinity for the last baked shot.
    /// </summary>
    public float startTime = 0.0f;
    public float duration = 0.0f;

    public CutsceneCamera()
    { }

    public CutsceneCamera(CutsceneCamera blueprint, float startTime, float duration)
    {
        this.associatedCamera = blueprint.associatedCamera;
        // E.g. start 4 and template name Wide give "004.00 - Wide".
        this.name = startTime.ToString("000.00") + " - " + blueprint.name;
        this.animation = blueprint.animation;
        this.startOffset = blueprint.startOffset;
        this.startTime = startTime;
        this.duration = duration;
    }

    /// <summary>
    /// Sets the cutscene and its associated camera to be a particular time.
    /// Animates the camera.
    /// </summary>
    public void SetGlobalTime(float globalTime)
    {
        // With startTime 4, duration 5 and startOffset 1, global time 6 gives local 2, seeks the
        // animation to 1 and enables the camera; global time 9.5 gives local 5.5, so the camera
        // stays off.
        float localTime = globalTime - startTime;
        if (localTime >= startOffset && localTime < duration)
        {
            if (animation != null)
                animation.SetTime(localTime - startOffset);

            associatedCamera.enabled = true;
        }
    }

}
