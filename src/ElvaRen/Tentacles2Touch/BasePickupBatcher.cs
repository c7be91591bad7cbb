using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    public class BasePickupBatcher : BatchUpdater<BasePickupBatcher, BasePickup>
    {
        void Update()
        {
            float deltaTime = Time.deltaTime;

            // Iterate effects count at start so if the list changes we dont get an error.
            for (i = 0, count = batched.Count; i < count; i++)
            {
                batched[i].BatchUpdate(deltaTime);
            }
        }
    }
}
