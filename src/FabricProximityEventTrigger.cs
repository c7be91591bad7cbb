/*
 * Posts an audio event when something on the trigger layers comes near. Time builds up from each
 * batched update, and once it reaches updateRate it is reset and a sphere of the given radius is
 * checked. If any collider on triggerLayer overlaps and more than playbackInterval real seconds
 * have passed since the last post, it posts the event from this object.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Fabric;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;
using Time = UnityEngine.Time;



public class FabricProximityEventTrigger : BatchedBehavior<FabricProximityEventTriggerBatcher, FabricProximityEventTrigger>
{
	public float radius = 5f;
	public float updateRate = 1f;
	public float playbackInterval = 1f;
	
	public FabricAudioEventTrigger eventTrigger;
	public LayerMask triggerLayer;

	private float counter;
	private float lastPlayback;
	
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

	public void BatchedUpdate(float deltaTime, float realTimeSinceStartup)
	{
		counter += deltaTime;

		if (counter >= updateRate)
		{
			// Resetting to zero drops any extra time. With updateRate 1 and 0.4-second frames, the
			// counter reaches 1.2 on the third frame, checks, and restarts from 0.
			counter = 0;

			// lastPlayback starts at 0, so the first post also needs more than playbackInterval
			// seconds of real time since startup.
			if (Physics.CheckSphere(transform.position, radius, triggerLayer) && realTimeSinceStartup > (lastPlayback + playbackInterval))
			{
				eventTrigger.PostEvent(gameObject);
				lastPlayback = realTimeSinceStartup;
			}
		}
	}
}
