/*
 * A serializable pairing of an event asset and a Fabric action, posted through FabricAudioManager.
 * Every post is skipped while the manager reports posting disabled, or when no event asset is
 * assigned. The asset's name becomes the Fabric event name. The PostEvent variants can attach a
 * GameObject, and they post a fixed debug-playback event first when the asset's debugPlay flag is
 * set. PostRTP sets a parameter named after the event instead of posting it.
 */
using System;
using UnityEngine;
using Fabric;

[Serializable]
public class FabricAudioEventTrigger
{
    public FabricEventObject fabricEventObject;
    public Fabric.EventAction eventAction;

    /// <summary>
    /// Copy constructor that shares the same event asset reference rather than duplicating the
    /// asset.
    /// </summary>
    public FabricAudioEventTrigger(FabricAudioEventTrigger other)
    {
        fabricEventObject = other.fabricEventObject;
        eventAction = other.eventAction;
    }

    /** <summary> Posts a RTP event. </summary>
	 */
    public void PostRTP(float _value, GameObject _gameObject)
    {
        if (FabricAudioManager.disableEventPosting)
        {
            return;
        }

        if (fabricEventObject == null)
        {
            return;
        }

        try
        {
            string eventName = fabricEventObject.name;

            Fabric.Event fabricEvent = new Fabric.Event();
            fabricEvent.EventAction = eventAction;
            fabricEvent._eventName = eventName;
            fabricEvent.parentGameObject = _gameObject;
            fabricEvent.EventAction = EventAction.SetParameter;
            fabricEvent._parameter = eventName;
            // The event name doubles as the parameter name, so the parameter targeted is the one
            // named like the event.
            FabricAudioManager.SetParameter(fabricEvent, eventName, _value, _gameObject);
        }
        catch (Exception exception)
        {
            Debug.LogError("Fabric: PostEvent threw exception: Message:" + exception.Message + "\n StackTrace: " + exception.StackTrace);
            // Unlike the PostEvent variants, this rethrows after logging, so the caller sees the
            // failure.
            throw;
        }
    }

	/** <summary> Posts a FabricAudio event. </summary>
	*/
	public void PostEvent()
	{
        if (FabricAudioManager.disableEventPosting)
        {
            return;
        }

        if (fabricEventObject == null)
        {
            return;
        }

		try
		{
            if (fabricEventObject.debugPlay)
            {
                // The debug event is posted before the real one, so both are requested.
                PostDebugEvent();
            }

			FabricAudioManager.PostEvent(new Fabric.Event
            {
                EventAction = eventAction,
                _eventName = fabricEventObject.name
            });
		}
		catch (Exception exception)
		{
			// Failures are logged and swallowed; the caller gets no signal.
			Debug.LogError("Fabric: PostEvent threw exception: Message:" + exception.Message + "\n StackTrace: " + exception.StackTrace);
		}
	}

    public void PostEvent(GameObject _gameObject)
    {
        if (FabricAudioManager.disableEventPosting)
        {
            return;
        }

        if (fabricEventObject == null)
        {
            return;
        }

        try
        {
            if (fabricEventObject.debugPlay)
            {
                PostDebugEvent();
            }

            FabricAudioManager.PostEvent(new Fabric.Event
            {
                EventAction = eventAction,
                _eventName = fabricEventObject.name,
                parentGameObject = _gameObject
            });
        }
        catch (Exception exception)
        {
            // Passing the GameObject as log context lets the console entry point at the object
            // that posted.
            Debug.LogError("Fabric: PostEvent threw exception: Message:" + exception.Message + "\n StackTrace: " + exception.StackTrace, _gameObject);
        }
    }


    private void PostDebugEvent()
    {
        Fabric.Event debugEvent = new Fabric.Event();
        debugEvent.EventAction = EventAction.PlaySound;
        debugEvent._eventName = "DebugPlayback";

        FabricAudioManager.PostEvent(debugEvent);
    }
}
