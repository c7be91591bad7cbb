/*
 * Reads both delta times once per frame and passes the scaled or unscaled one to every registered
 * Rotator whose DoRotation is set.
 */
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{	
	public class RotatorBatcher : ElvaRen.Framework.BatchUpdater<RotatorBatcher, Rotator>
	{
		void Update ()
		{			
			float deltaTimeCache = Time.deltaTime;
			float deltaTimeIgnoreTimescaleCache = TimeUtils.deltaTimeIgnoreTimescale;
			
			// The shared static index and bound let UnRegister shift them if an item is removed
			// during this loop.
			i = 0;
			count = batched.Count;
			while(i < count)
			{
				Rotator item = batched[i];
				if (item.DoRotation)
				{
					if (item.useRealDeltaTime)
					{
						batched[i].BatchUpdate(deltaTimeIgnoreTimescaleCache);
					}
					else 
					{
						batched[i].BatchUpdate(deltaTimeCache);
					}
				}
				i++;
			}
		}
	}
}
