/*
 * Base for behaviours driven by a BatchUpdater: enabling registers the component, and disabling or
 * destroying unregisters it; UnRegister ignores items not in the list, so the second call does
 * nothing.
 */
using UnityEngine;

namespace ElvaRen.Framework
{
	public abstract class BatchedBehavior<U, B> : MonoBehaviour
		where U : BatchUpdater<U, B>
		where B : BatchedBehavior<U, B>
	{
		protected virtual void OnEnable()
		{
			BatchUpdater<U, B>.Register(this as B);
		}
	
		protected virtual void OnDisable()
		{
			BatchUpdater<U, B>.UnRegister(this as B);
		}

		protected virtual void OnDestroy()
		{
			BatchUpdater<U, B>.UnRegister(this as B);
		}
	}
}
