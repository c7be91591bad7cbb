/*
 * Runs all proximity triggers from one Update. It reads the frame delta and the real time since
 * startup once per frame and hands the same two values to each batched trigger's BatchedUpdate in
 * list order.
 */
using UnityEngine;

namespace ElvaRen.Framework.Fabric
{
	public class FabricProximityEventTriggerBatcher : BatchUpdater<FabricProximityEventTriggerBatcher, FabricProximityEventTrigger>
	{
		private void Update()
		{
			var deltaTime = Time.deltaTime;
			var realTimeSinceStartup = Time.realtimeSinceStartup;
			i = 0;
			count = batched.Count;
			while (i < count)
			{
				batched[i].BatchedUpdate(deltaTime, realTimeSinceStartup);
				i++;
			}
		}
	}
}
