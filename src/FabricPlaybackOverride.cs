using System;
using System.Collections.Generic;
using UnityEngine;
using Fabric;
using ElvaRen.Framework;

/** <summary> EventTriggerPlayback contains data for a timed event.
 */
[Serializable]
public struct EventTriggerPlayback
{
    /** <summary> Time remaining before firing the event. </summary>
     */
    public float countDown;

    /** <summary> The event triggered on the listener. </summary>
     */
    public Fabric.Event fabricEvent;

    public EventTriggerPlayback(float _delay, Fabric.Event _fabricEvent)
    {
        // Seconds remaining, counted down by BatchUpdate.
        countDown = _delay;
        fabricEvent = _fabricEvent;
    }
}

/** <summary> FabricPlaybackOverride is a script that takes listens to a particular Fabric Event and
 * triggers different Event Trigger Actions on a target GameObject than what the first Event would.
 */
public class FabricPlaybackOverride : BatchedBehavior<FabricPlaybackOverrideBatcher, FabricPlaybackOverride>, IEventListener
{
    /** <summary> The event the event overrider listens to. </summary>
	 */
    public FabricEventObject fabricEvent;

    private Fabric.Component audioComponent;

    private bool clone;

    private bool _isDestroyed = false;

    /** <summary> Only trigger the event when a camera with camera check is viewing this object. </summary>
     */
    public bool onlyTriggerWhenInCameraView;

    /** <summary> The amount of time in seconds to wait before triggering the event. </summary>
	 */
    public float triggerDelay;

    /** <summary> The Event Action to trigger on the object. </summary>
	 */
    public EventAction triggerEvent;

    /** <summary> The probability of the event to be triggered. </summary>
	 */
    public float triggerProbability = 1;

    /** <summary> The float sent along with the Event Action. </summary>
	 */
    public float triggerParameter;

    /** <summary> THe string sent along with the Event Action. </summary>
	 */
    public string triggerString = "";

    /** <summary> The event listener. </summary>
	 */
    public EventListener thisListener;


    private int lastProcess = 0;
    /** <summary> All existing timed event triggers. </summary>
     */
    private readonly List<EventTriggerPlayback> eventTriggerPlaybacks = new List<EventTriggerPlayback>();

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

    public bool IsDestroyed
    {
        get { return _isDestroyed; }
        set { _isDestroyed = value; }
    }

    private void Awake()
    {
        // Instantiated copies are inert: they register no listener and ignore all events.
        if (transform.name.Contains("(Clone)"))
        {
            clone = true;
            return;
        }

        SetupListener();

        if (audioComponent == null)
        {
            audioComponent = GetComponent<Fabric.Component>();
        }

        thisListener._eventName = fabricEvent.name;
        thisListener._overrideEventTriggerAction = true;
    }

    /** <summary> Update every frame.
	 */
    public void BatchUpdate(float deltaTime)
    {
        // Unity's overloaded equality makes this true for a destroyed component still held by the
        // batcher.
        if (this == null)
        {
            return;
        }

        if (clone)
        {
            return; //skip out of this!
        }

        // Walks backwards so swap-removal of the current index does not skip entries.
        for (int i = eventTriggerPlaybacks.Count - 1; i >= 0; i--)
        {
            EventTriggerPlayback eventTriggerPlayback = eventTriggerPlaybacks[i];
            // The struct is copied out, changed and written back, since list elements are values.
            eventTriggerPlayback.countDown -= deltaTime;
            eventTriggerPlaybacks[i] = eventTriggerPlayback;

            if (eventTriggerPlayback.countDown <= 0)
            {
                TriggerEvent(eventTriggerPlayback.fabricEvent);
                eventTriggerPlaybacks.RemoveSwapLastAt(i);
            }
        }
    }

    /** <summary> Setups the override's listener. </summary>
	 */
    public void SetupListener()
    {
        if (fabricEvent == null)
        {
            return;
        }

        if (thisListener == null)
        {
            thisListener = gameObject.GetComponent<EventListener>();

            if (thisListener == null)
            {
                Debug.LogWarning(transform.name + " is missing a listener", gameObject);
                return;
            }
        }

        thisListener._eventName = fabricEvent.name;

        // Registers with Fabric so Process receives every post of this event name.
        EventManager.Instance.RegisterListener(this, fabricEvent.name);
    }

    /** <summary> Checks if the GameObject is active in hierarchy.
	 */

    public bool IsActive(UnityEngine.GameObject gameObject)
    {
        return gameObject.activeInHierarchy;
    }

    /** <summary> Process the specified event.
	 */
    public EventStatus Process(Fabric.Event _event)
    {
        if (clone)
        {
            return EventStatus.Failed;
        }

        // HACK to prevent callback from being executed twice
        // we're currently listening on all events from events we're listening on 
        if (Time.frameCount <= this.lastProcess + 5)
            return EventStatus.Failed;

        if (triggerDelay == 0)
        {
            TriggerEvent(_event);
        }
        else
        {
            eventTriggerPlaybacks.Add(new EventTriggerPlayback(triggerDelay, _event));
        }

        this.lastProcess = Time.frameCount;
        // Always reports failure to Fabric, even after handling.
        return EventStatus.Failed;
    }

    public bool GetEventListeners(string _listener, List<EventListener> _listeners)
    {
        return false;
    }

    /** <summary> Triggers the Event 
	 */

    private void TriggerEvent(Fabric.Event _event)
    {
        switch (triggerEvent)
        {
            case EventAction.PlaySound:
                {
                    // Each action fires with chance triggerProbability; 1 always fires, 0 never
                    // does.
                    if (UnityEngine.Random.Range(0f, 1f) < triggerProbability)
                    {
                        Play(_event);
                    }
                    break;
                }
            case EventAction.StopSound:
                {
                    if (UnityEngine.Random.Range(0f, 1f) < triggerProbability)
                    {
                        audioComponent.Stop(true, true, true);
                    }
                    break;
                }
            case EventAction.SetVolume:
                {
                    if (UnityEngine.Random.Range(0f, 1f) < triggerProbability)
                    {
                        audioComponent.SetVolume(triggerParameter);
                    }
                    break;
                }
            case EventAction.AddPreset:
                {
                    if (UnityEngine.Random.Range(0f, 1f) < triggerProbability)
                    {
                        GetDynamicMixer.Instance().AddPreset(triggerString);
                    }
                    break;
                }
            case EventAction.RemovePreset:
                {
                    if (UnityEngine.Random.Range(0f, 1f) < triggerProbability)
                    {
                        GetDynamicMixer.Instance().RemovePreset(triggerString);
                    }
                    break;
                }
            default:
                break;
        }
    }

    /** <summary> Plays the Event Trigger filtered by camera or not.
	 */
    private bool Play(Fabric.Event _event)
    {
        if (audioComponent == null)
        {
            Debug.Log(gameObject.name + " cant find audioComponent");
            return false;
        }

        return false;
    }

    public bool GetEventListeners(int eventID, List<EventListener> listeners)
    {
        return false;
    }

    public bool GetEventInfo(GameObject parentGameObject, ref EventInfo eventInfo)
    {
        return false;
    }
}
