/*
 * Fires audio triggers from Animator state changes on one layer. Start hashes "layer.state" names
 * and chains entries that share a state into a singly linked list keyed by hash. Each frame the
 * batcher passes real time to BatchUpdate. It compares current and next (transition target) state
 * info with last frame's to fire ENTER entries when a state becomes next or current, and EXIT
 * entries when the current state is left. TIMED entries fire when normalized time crosses their
 * point. Every firing is throttled per entry by minPlaybackInterval in real seconds.
 */
using System;
using System.Collections.Generic;
using Fabric;
using ElvaRen.Framework;
using ElvaRen.Framework.Fabric;
using UnityEngine;

public class FabricMecanimStateEvent : BatchedBehavior<FabricMecanimStateEventBatcher, FabricMecanimStateEvent>
{
    [Serializable]
    public class FabricAnimationEventStateEntry
    {
        public enum EventAction
        {
            ENTER,
            EXIT,
            TIMED
        }

        public string stateName;
        /// <summary>
        /// Minimum real seconds between firings of this entry; it also gates updates of TIMED
        /// tracking.
        /// </summary>
        public float minPlaybackInterval;  

        /// <summary>
        /// Point within one loop of the state, as normalized time, used by TIMED entries.
        /// </summary>
        [Range(0f, 1f)]
        public float eventTime;
        public FabricAudioEventTrigger audioEvent;
        public EventAction triggerOn;

        /// <summary>
        /// Real time of the last firing; it starts at 0, so the first firing needs real time past
        /// minPlaybackInterval.
        /// </summary>
        public float LastPlayback { get; set; }

        /// <summary>
        /// Normalized loop position seen at the last TIMED check.
        /// </summary>
        public float LastTime { get; set; }

        public int StateNameHash { get; set; }

        /// <summary>
        /// Next entry for the same state hash; forms the chain walked in BatchUpdate.
        /// </summary>
        public FabricAnimationEventStateEntry NextEntry { get; set; }
    }

    public Animator animator;
    public FabricAnimationEventStateEntry[] audioEvents;
    public int layer = 0;

    /// <summary>
    /// This frame's and last frame's state info; comparing their name hashes detects state changes.
    /// </summary>
    private AnimatorStateInfo nextInfo;
    private AnimatorStateInfo oldNextInfo;
    private AnimatorStateInfo curInfo;
    private AnimatorStateInfo oldCurInfo;

    /// <summary>
    /// Chain heads for the transition target, the current state and the state just left.
    /// </summary>
    private FabricAnimationEventStateEntry nextState;
    private FabricAnimationEventStateEntry curState;
    private FabricAnimationEventStateEntry oldState;

    private readonly Dictionary<int, FabricAnimationEventStateEntry> eventMap = new Dictionary<int, FabricAnimationEventStateEntry>();

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void Start()
    {
        // Falls back to an Animator on this object, then to one in its children.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        // Prefixing the layer name makes the hash comparable with nameHash from the state info.
        string layerName = animator.GetLayerName(layer);

        for (int i = 0; i < audioEvents.Length; i++)
        {
            FabricAnimationEventStateEntry item = audioEvents[i];
            // Entries with an empty state name are not registered and never fire.
            if (item.stateName != string.Empty)
            {
                item.StateNameHash = Animator.StringToHash(layerName + "." + item.stateName);
                // Figure out if there are multiple events for the same animation state and if so link them
                FabricAnimationEventStateEntry tail;
                // The first entry for a hash becomes the chain head and later ones are appended at
                // the tail, so firing order follows array order.
                if (!eventMap.TryGetValue(item.StateNameHash, out tail))
                    eventMap.Add(item.StateNameHash, item);
                else
                {
                    //last event traverse thru to top;
                    while (tail.NextEntry != null)
                    {
                        tail = tail.NextEntry;
                    }
                    tail.NextEntry = item;
                }
            }
        }
    }

    /// <summary>
    /// Called each frame by the batcher with real time since startup.
    /// </summary>
    public void BatchUpdate(float realTimeSinceStartup)
    {        
        FabricAnimationEventStateEntry detector;

        nextInfo = animator.GetNextAnimatorStateInfo(layer);
        // A next-state length above 0 is taken as a transition in progress.
        if (nextInfo.length > 0)
        {
            // ENTER fires as soon as a transition starts toward a state, once per change of
            // target.
            if (nextInfo.nameHash != oldNextInfo.nameHash)
            {
                eventMap.TryGetValue(nextInfo.nameHash, out nextState);
                detector = nextState; //Activate near event       
                while (detector != null)
                {
                    if (detector.triggerOn == FabricAnimationEventStateEntry.EventAction.ENTER)
                    {
                        PlayIfInInterval(detector, nextInfo, realTimeSinceStartup);
                    }
                    detector = detector.NextEntry;
                }
            }
        }
        else
        {
            nextState = null;
        }

        curInfo = animator.GetCurrentAnimatorStateInfo(layer);
        if (curInfo.nameHash != oldCurInfo.nameHash)
        {
            // Remembers the state being left so its EXIT and TIMED entries can still run.
            oldState = curState; //Deactivate distant event 
            eventMap.TryGetValue(curInfo.nameHash, out curState);
            detector = curState; 
            while (detector != null)
            {
                // ENTER for the new current state fires only when it was not last frame's transition
                // target, else it already fired above.
                if ((oldNextInfo.length == 0 || curInfo.nameHash != oldNextInfo.nameHash) && detector.triggerOn == FabricAnimationEventStateEntry.EventAction.ENTER)
                {
                    PlayIfInInterval(detector, curInfo, realTimeSinceStartup);
                }
                detector = detector.NextEntry;
            }
            detector = oldState;
            while (detector != null)
            {
                if (detector.triggerOn == FabricAnimationEventStateEntry.EventAction.EXIT)
                {
                    // EXIT entries use last frame's info for the state that was left.
                    PlayIfInInterval(detector, oldCurInfo, realTimeSinceStartup);
                }
                detector = detector.NextEntry;
            }
        }

        // update intermediate events
        detector = nextState;
        while (detector != null)
        {
            if (detector.triggerOn == FabricAnimationEventStateEntry.EventAction.TIMED)
            {
                // TIMED entries run for both the transition target and the current state.
                CheckForTimedEvent(detector, ref nextInfo, realTimeSinceStartup);
            }
            detector = detector.NextEntry;
        }
        detector = curState;
        while (detector != null)
        {
            if (detector.triggerOn == FabricAnimationEventStateEntry.EventAction.TIMED)
            {
                CheckForTimedEvent(detector, ref curInfo, realTimeSinceStartup);
            }
            detector = detector.NextEntry;
        }
        // On a state change, the left state's TIMED entries get one last check in case their point
        // fell within its final frame.
        if (curInfo.nameHash != oldCurInfo.nameHash)
        {
            detector = oldState;
            while (detector != null)
            {
                if (detector.triggerOn == FabricAnimationEventStateEntry.EventAction.TIMED)
                {
                    CheckForTimedEventLastFrame(detector, realTimeSinceStartup);
                }
                detector = detector.NextEntry;
            }
        }

        // Saved last so the next call compares against this frame.
        oldCurInfo = curInfo;
        oldNextInfo = nextInfo;
    }

    private void PlayIfInInterval(FabricAnimationEventStateEntry item, AnimatorStateInfo info, float realTimeSinceStartup)
    {
        // Uses a strict comparison: e.g. LastPlayback 3.0 with interval 0.5 fires only once real
        // time is past 3.5.
        if (realTimeSinceStartup > item.LastPlayback + item.minPlaybackInterval)
        {
            item.audioEvent.PostEvent(transform.gameObject);
            item.LastPlayback = realTimeSinceStartup;
        }
    }

    private void CheckForTimedEvent(FabricAnimationEventStateEntry item, ref AnimatorStateInfo stateInfo, float realTimeSinceStartup)
    {
        if (realTimeSinceStartup > item.LastPlayback + item.minPlaybackInterval)
        {
            // Modulo keeps the position within the current loop, e.g. 2.3 gives 0.3.
            float normalizedTime = stateInfo.normalizedTime % 1.0f;
            // A lower value than last time means the loop wrapped, so tracking restarts at 0.
            if (item.LastTime > normalizedTime)
                item.LastTime = 0;
            // Fires when the point lies between the last and the current position inclusive: last
            // 0.4, now 0.6, eventTime 0.5 fires.
            if ((item.LastTime <= item.eventTime) && (normalizedTime >= item.eventTime))
            {
                item.audioEvent.PostEvent(transform.gameObject);
                item.LastPlayback = realTimeSinceStartup;
            }
            //Update last time
            item.LastTime = normalizedTime;
        }
    }

    private void CheckForTimedEventLastFrame(FabricAnimationEventStateEntry item, float realTimeSinceStartup)
    {
        if (realTimeSinceStartup > item.LastPlayback + item.minPlaybackInterval)
        {
            // Extrapolates one frame of progress: LastTime 0.97, deltaTime 0.02 and length 0.5
            // give 0.97 + 0.04 = 1.01, which reaches eventTime 0.99, so it fires.
            if ((item.LastTime < item.eventTime) && ((item.LastTime + (Time.deltaTime / oldCurInfo.length)) >= item.eventTime)) //we presume the last frame is 1)
            {
                item.audioEvent.PostEvent(transform.gameObject);
                item.LastPlayback = realTimeSinceStartup;
            }
            // Marks the state as finished; the next CheckForTimedEvent sees a wrap and restarts
            // tracking at 0.
            item.LastTime = 1;
        }
    }
}
