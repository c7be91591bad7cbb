/*
 * Runs all playback overrides from one Update, reading the frame delta once and passing it to each
 * batched entry's BatchUpdate in list order.
 */
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Framework
{
	public class FabricPlaybackOverrideBatcher : BatchUpdater<FabricPlaybackOverrideBatcher, FabricPlaybackOverride>
	{
		private void Update()
		{
			var deltaTime = Time.deltaTime;
			i = 0;
			count = batched.Count;
			while (i < count)
			{
				batched[i].BatchUpdate(deltaTime);
				i++;
			}
		}
	}
}
