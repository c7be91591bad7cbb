using UnityEngine;
using Fabric;

/** <summary> Fabric Event Override takes a Fabric Event and a Fabric EventListener. It ignores the Fabric
 * Event in the listener and uses its own instead, allowing for reuse of Event Listeners.
 */

[ExecuteInEditMode]
public class FabricEventListenerOverride : MonoBehaviour
{

    /** <summary> The event the event overrider listens to. </summary>
     */
    public FabricEventObject fabricEvent;

    /** <summary> The event listener that gets triggered by the Event on this object. </summary>
     */
    public EventListener eventListenerOverride;

    /// <summary>
    /// Runs in edit mode too; both fields must be assigned or Awake throws.
    /// </summary>
    private void Awake()
    {
        eventListenerOverride._eventName = fabricEvent.name;
    }
}
