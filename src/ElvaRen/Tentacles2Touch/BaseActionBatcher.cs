/*
 * Each frame, calls BatchUpdate on every batched action, passing that frame's delta time.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class BaseActionBatcher : BatchUpdater<BaseActionBatcher, BaseAction>
	{
		void Update()
		{
			float deltaTime = Time.deltaTime;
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
