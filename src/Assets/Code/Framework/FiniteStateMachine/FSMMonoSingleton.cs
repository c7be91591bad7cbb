/*
 * An empty class with no fields, methods or base type, so it adds no behaviour.
 */
using UnityEngine;

namespace Assets.Code.Framework.FiniteStateMachine 
{
	class FSMMonoSingleton
	{
	}
}
