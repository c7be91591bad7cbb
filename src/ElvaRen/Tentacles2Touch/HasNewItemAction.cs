/*
 * Asks PitStopFlow whether the chosen category has a new item. If it does, the item is written to
 * outItemType and TrueEvent is sent; otherwise FalseEvent is sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class HasNewItemAction : FsmStateAction
	{
		/// <summary>
		/// Stored as an int and cast to ItemCategory when used. Reset sets it to 0.
		/// </summary>
		public int ItemCategory;
		
		[ObjectType(typeof(ItemType))]
		public FsmObject outItemType;
		
		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;

		public override void Reset()
		{
			ItemCategory = 0;
			
			TrueEvent = null;
			FalseEvent = null;
		}

		public override void OnEnter()
		{
			ItemType item;
			if( PitStopFlow.Instance.HasNewItemInCategory( (ItemCategory)ItemCategory, out item )){
				outItemType.Value = item;
				Fsm.Event( TrueEvent );
			}else{
				// On this path outItemType is left unchanged.
				Fsm.Event( FalseEvent );
			}
			
			Finish();
		}
	}
}
