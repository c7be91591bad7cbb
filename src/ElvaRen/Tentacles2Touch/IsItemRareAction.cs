/*
 * Maps an item's rarity value to one of four events: common, bronze, silver or gold.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class IsItemRareAction : FsmStateAction
	{
		/// <summary>
		/// This field has no ObjectType restriction, so a wrong type is caught only by the cast in
		/// OnEnter.
		/// </summary>
		[RequiredField]
		public FsmObject ItemType;
		
		public FsmEvent CommonEvent;
		public FsmEvent BronzeRareEvent;
		public FsmEvent SilverRareEvent;
		public FsmEvent GoldRareEvent;

		public override void Reset()
		{
			ItemType = null;

			CommonEvent = null;
			BronzeRareEvent = null;
			SilverRareEvent = null;
			GoldRareEvent = null;
		}

		public override void OnEnter()
		{
			var type = ItemType.Value as ItemType;
			if( type != null ){
				// The thresholds sit halfway between whole numbers, so rarity 4 gives gold, 3
				// silver, 2 bronze, and 1 or less common. Because the comparisons are strict,
				// exactly 2.5 falls to bronze.
				if( type.rarity > 3.5f ){
					Fsm.Event( GoldRareEvent );
				}else if( type.rarity > 2.5f ){
					Fsm.Event( SilverRareEvent );
				}else if( type.rarity > 1.5f ){
					Fsm.Event( BronzeRareEvent );
				}else{
					Fsm.Event( CommonEvent );
				}
			}else{
				LogError("ItemType was null or wrong type");
				
				// Defaults to just Common
				Fsm.Event( CommonEvent );
			}
			
			Finish();
		}
	}
}
