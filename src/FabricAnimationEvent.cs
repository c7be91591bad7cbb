/*
 * Fires audio triggers at set points in legacy Animation clips. Each entry names a clip and a
 * point given as a percent of its length. The clips' animation states are looked up once. Then
 * each frame the clip's playback percent is compared with the previous frame's to detect when it
 * crosses the event point.
 */
using Fabric;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class FabricAnimationEvent : MonoBehaviour
{
    protected Animation animation;
	public FabricAnimationEventEntry[] audioEvents;
	private AnimationState[] animationStates;
    private bool _isInitialized = false;
	
	private void Awake()
	{
        animation = GetComponent<Animation>();
	}
	
	private void Start ()
	{
	    Initialize();
	}

    private void Initialize()
    {
        if (_isInitialized)
        {
            return;
        }
        _isInitialized = true;

        animationStates = new AnimationState[audioEvents.Length];

        for (int i = 0; i < audioEvents.Length; i++)
        {
            FabricAnimationEventEntry item = audioEvents[i];
            animationStates[i] = animation[item.clip.name];
        }
    }
	
	private void Update () 
	{
        Initialize();
		// loop through all events
		for (int i = 0; i < audioEvents.Length; i++)
		{
			// skip entries whose clip has no animation state
			if (animationStates[i] == null)
			{
				continue;
			}
			
			AnimationState state = animationStates[i];
			FabricAnimationEventEntry entry = audioEvents[i];
			
			// Converts playback to a percent of the clip, e.g. time 0.5 of a clip 2 seconds long
			// gives 25.
			float time = state.time / state.length;
			time *= 100f;

		    // A value below last frame's means the clip wrapped or restarted, so the crossing
		    // window restarts from 0.
		    if (entry.lastPlayback > time)
		    {
                entry.lastPlayback = 0;
		    }
            // Fires when eventTime lies in [lastPlayback, time), e.g. last 40, now 55, eventTime
            // 50 fires once; next frame lastPlayback is 55, so it does not repeat.
            if (time >= entry.eventTime && entry.eventTime >= entry.lastPlayback && entry.eventTime < time)
            {
		
                entry.audioEvent.PostEvent();
		    }
			
			// store last playback
			entry.lastPlayback = time;
		}
	}
}
