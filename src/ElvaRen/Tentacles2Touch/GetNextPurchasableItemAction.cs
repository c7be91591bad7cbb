/*
 * Looks up the next available gear item for the configured equipment type and stores it in
 * storeItem. It then sends ItemFound or ItemNotFound, depending on whether the lookup returned
 * null.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class GetNextPurchasableItemAction : FsmStateAction
	{
		/// <summary>
		/// This is a plain enum field rather than an FSM variable, and Reset does not clear it.
		/// </summary>
		public VanityType EquipmentType;
		
		[RequiredField]
		[ObjectType(typeof(ItemTypeGear))]
		[UIHint(UIHint.Variable)]
		public FsmObject storeItem;
		
		public FsmEvent ItemFound;
		public FsmEvent ItemNotFound;

		public override void Reset()
		{
			storeItem = null;
		}

		public override void OnEnter()
		{	
			storeItem.Value = ItemLibrary.Instance.GetNextAvailableItem( EquipmentType );
			
			if( storeItem.Value != null ){
				Fsm.Event( ItemFound ); 
			}else{
				Fsm.Event( ItemNotFound );
			}

			Finish();
		}
	}
}
