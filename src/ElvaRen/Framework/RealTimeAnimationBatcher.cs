/*
 * Each frame, advances all batched animations by unscaled delta time, so time scale changes do not
 * slow them.
 */
using UnityEngine;

namespace ElvaRen.Framework
{
	public class RealTimeAnimationBatcher : BatchUpdater<RealTimeAnimationBatcher, RealTimeAnimation>
	{
		void Update()
		{
			// Iterate directly over 0 to size
			float unscaledDt = Time.unscaledDeltaTime;
			for( i=0, count=batched.Count; i<count; i++ )
			{
				batched[i].BatchUpdate(unscaledDt);
			}
		}
	}
}
