using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class GoldPickupBatcher : BatchUpdater<GoldPickupBatcher, GoldPickup>
	{
		void Update()
		{
			// With no powers instance, nothing updates, so the extra radius stays as it was last
			// set.
			if (LemmyPowers.Instance != null)
			{
				bool shieldActive = LemmyPowers.Instance.shield.IsActive;
				
				// Iterate effects count at start so if the list changes we dont get an error.
				for (i = 0, count = batched.Count; i < count; i++)
				{
					batched[i].BathUpdate(shieldActive);
				}
			}
		}
	}
}
