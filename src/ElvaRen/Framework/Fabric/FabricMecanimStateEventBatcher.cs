/*
 * Once per frame, reads the real time since startup and hands that same value to each batched
 * state-event component's BatchUpdate, in list order.
 */
using UnityEngine;
namespace ElvaRen.Framework.Fabric
{
    public class FabricMecanimStateEventBatcher : BatchUpdater<FabricMecanimStateEventBatcher, FabricMecanimStateEvent>
    {
        void Update()
        {
            var time = Time.realtimeSinceStartup;
            i = 0;
            count = batched.Count;
            while (i < count)
            {
                batched[i].BatchUpdate(time);
                i++;
            }
        }
    }
}
