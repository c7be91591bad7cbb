/*
 * Passes the chosen item to PitStopFlow.RemoveNewItem and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class RemoveNewItemAction : FsmStateAction
	{		
		[RequiredField]
		[ObjectType(typeof(ItemType))]
		public FsmObject ItemType;

		public override void Reset()
		{
			ItemType = null;
		}

		public override void OnEnter()
		{
			var type = ItemType.Value as ItemType;
			// Values that are empty or not an ItemType are skipped without any error or event.
			if( type != null ){
				PitStopFlow.Instance.RemoveNewItem( type );
			}
			
			Finish();
		}
	}
}
