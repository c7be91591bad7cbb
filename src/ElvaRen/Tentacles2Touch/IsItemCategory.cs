/*
 * Tests whether an item belongs to the configured category, sending TrueEvent on a match and
 * FalseEvent in every other case.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class IsItemCategory : FsmStateAction
	{
		[RequiredField]
		[ObjectType( typeof( ItemType ))]
		public FsmObject ItemType;
		
		public int ItemCategory;
		
		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;

		public override void Reset()
		{
			ItemType = null;
			ItemCategory = 0;
			
			TrueEvent = null;
			FalseEvent = null;
		}

		public override void OnEnter()
		{
			var type = ItemType.Value as ItemType;
			if( type != null ){
				// Zero is the Reset default and is treated as "not set". The error is only logged,
				// and the check below still runs with category 0.
				if( ItemCategory == 0 ){
					LogError("ItemCategory Not set");
				}
				
				if( type.IsCategory( (ItemCategory)ItemCategory )){
					Fsm.Event( TrueEvent );
					// Returning early here keeps the FalseEvent below from also being sent.
					Finish();
					return;
				}
			}
			
			// FalseEvent is sent when the type is missing or the category does not match.
			Fsm.Event( FalseEvent );
			
			Finish();
		}
	}
}
