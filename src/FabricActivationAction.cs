/*
 * Posts one audio event when the action activates and another whenever the component is disabled.
 * Each event targets the emitter object when one is set and the trigger's default otherwise.
 */
using UnityEngine;

public class FabricActivationAction : BaseAction
{
    public FabricAudioEventTrigger onEnableTrigger;
    public FabricAudioEventTrigger onDisableTrigger;
    public GameObject emitter;

	protected override void DoOnActivate()
	{
        if (emitter != null)
        {
            onEnableTrigger.PostEvent(emitter);
        }
        else
        {
            onEnableTrigger.PostEvent();
        }
	}

    /// <summary>
    /// Runs on every disable, whether or not the action was ever activated.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (emitter != null)
        {
            onDisableTrigger.PostEvent(emitter);
        }
        else
        {
            onDisableTrigger.PostEvent();
        }
    }
}
