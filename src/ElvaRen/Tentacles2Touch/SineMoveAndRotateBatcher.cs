/*
 * Each frame passes Time.deltaTime, or Time.unscaledDeltaTime for items with useRealDeltaTime, to
 * every registered SineMoveAndRotate.
 */
using UnityEngine;


namespace ElvaRen.Tentacles2Touch
{	
	public class SineMoveAndRotateBatcher : ElvaRen.Framework.BatchUpdater<SineMoveAndRotateBatcher, SineMoveAndRotate>
	{
		void Update ()
		{			
			float deltaTimeCache = Time.deltaTime;
			float deltaTimeCacheUnScaled = Time.unscaledDeltaTime;
			
			// Unlike RotatorBatcher, there is no per-item switch; every item is updated.
			i = 0;
			count = batched.Count;
			while(i < count)
			{
				SineMoveAndRotate item = batched[i];
				if (item.useRealDeltaTime)
				{
					item.BatchUpdate(deltaTimeCacheUnScaled);
				}
				else 
				{
					item.BatchUpdate(deltaTimeCache);
				}
				i++;
			}
		}
	}
}
