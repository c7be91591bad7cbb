/*
 * Drives every batched BaseCondition from one component: Update passes the frame's deltaTime to
 * each BatchUpdate, and LateUpdate then lets each condition's timed reset run.
 */
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Framework
{
    public class BaseConditionBatcher : BatchUpdater<BaseConditionBatcher, BaseCondition> {

        private void Update()
        {
            float dt = Time.deltaTime;
            for (i = 0, count = batched.Count; i < count; i++)
            {
                batched[i].BatchUpdate(dt);
            }
        }

        private void LateUpdate()
        {
            for (i = 0, count = batched.Count; i < count; i++)
            {
                batched[i].BatchLateUpdate();
            }
        }
    }
}
