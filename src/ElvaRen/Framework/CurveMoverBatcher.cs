/*
 * Each frame passes Time.deltaTime to BatchUpdate on every batched CurveMover in list order.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Framework
{
	public class CurveMoverBatcher : BatchUpdater<CurveMoverBatcher, CurveMover>
	{
		void Update()
		{
			var delta = Time.deltaTime;

			i = 0;
			count = batched.Count;
			while (i < count) {
				batched[i].BatchUpdate(delta);
				i++;
			}
		}
	}
}
