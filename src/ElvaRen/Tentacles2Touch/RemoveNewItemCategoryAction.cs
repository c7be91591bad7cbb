/*
 * Calls PitStopFlow.RemoveNewItemCategory for the inspector-chosen category each time the state is
 * entered, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class RemoveNewItemCategoryAction : FsmStateAction
	{		
		public ItemCategory category;

		/// <summary>
		/// Reset is empty, so category keeps its inspector value.
		/// </summary>
		public override void Reset()
		{

		}

		public override void OnEnter()
		{
			PitStopFlow.Instance.RemoveNewItemCategory( category );
			
			Finish();
		}
	}
}
