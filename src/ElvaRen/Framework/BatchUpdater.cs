/*
 * Keeps a static list of behaviours that one singleton updater advances each frame, instead of
 * each behaviour running its own Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElvaRen.Framework
{
	public abstract class BatchUpdater<U, B> : MonoSingleton<U>
		where U : BatchUpdater<U,B>
		where B : BatchedBehavior<U, B>
	{
		protected static int count;
		protected static int i;
		
		protected static readonly List<B> batched = new List<B>(100);

		public static void Register(B batchedBehavior)
		{
			// The first registration creates the singleton and moves it to the permanent framework
			// folder.
			if(!IsLoaded)
			{
				Create();
				OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(Instance.gameObject);
			}
			batched.Add(batchedBehavior);
		}

		public static void UnRegister(B batchedBehavior)
		{
			int index = batched.IndexOf(batchedBehavior);
			if (index > -1)
			{
				// i and count are the subclass loop's index and bound; shifting them lets an item
				// be removed mid-loop without skipping the next one.
				if (i >= index)
					i--;
				count--;
				batched.RemoveAt(index);
			}
		}
	}
}
