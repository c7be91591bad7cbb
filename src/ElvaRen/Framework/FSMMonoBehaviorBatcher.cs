/*
 * Drives every registered state machine from one Unity component instead of one Update per object.
 * Each frame it walks the batched list twice: in Update it calls each entry's BatchUpdate, and in
 * LateUpdate each entry's BatchLateUpdate, both in list order.
 */
using UnityEngine;
using Shader = UnityEngine.Shader;
using Time = UnityEngine.Time;
using Transform = UnityEngine.Transform;
using Quaternion = UnityEngine.Quaternion;


namespace ElvaRen.Framework
{
	public class FSMMonoBehaviorBatcher : BatchUpdater<FSMMonoBehaviorBatcher, FSMMonoBehaviour>
	{
	    private void Update()
        {
			i = 0;
			// Count is read once before the loop, so entries appended during this pass are first
			// reached on a later pass.
			count = batched.Count;
			while (i < count)
			{
			    batched[i].BatchUpdate();
				i++;
			}
		}

        private void LateUpdate()
        {
            i = 0;
            count = batched.Count;
            while (i < count)
            {
                batched[i].BatchLateUpdate();
                i++;
            }
        }
	}
}
