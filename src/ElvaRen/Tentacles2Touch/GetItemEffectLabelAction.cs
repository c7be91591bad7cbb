/*
 * Reads the effect descriptions of an item into string variables and branches on how many effects
 * it has.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class GetItemEffectLabelAction : FsmStateAction
	{
		[ObjectType(typeof(ItemType))]
		public FsmObject ItemType;
		
		[UIHint(UIHint.Variable)]
		public FsmString EffectText1;
		[UIHint(UIHint.Variable)]
		public FsmString EffectText2;
		
		public FsmEvent NoEffects;
		public FsmEvent OneEffect;
		public FsmEvent TwoEffects;

		public override void Reset()
		{
			ItemType = null;
			EffectText1 = null;
			EffectText2 = null;
			
			NoEffects = null;
			OneEffect = null;
			TwoEffects = null;
		}

		public override void OnEnter()
		{
			// The as-cast yields null for items that are not ItemTypeWithEffects. In that case no
			// event fires and the state only finishes.
			ItemTypeWithEffects itemType = ItemType.Value as ItemTypeWithEffects;
			
			if( itemType != null ){
				if( itemType.ItemEffects.Length == 1 ){
					// EffectText2 is not written here, so it keeps whatever value it had before.
					EffectText1.Value = itemType.ItemEffects[0].Description;
					
					Fsm.Event( OneEffect );
				}else if( itemType.ItemEffects.Length == 2 ){
				  	EffectText1.Value = itemType.ItemEffects[0].Description;
					EffectText2.Value = itemType.ItemEffects[1].Description;
					
					Fsm.Event( TwoEffects );
				}else{
					// This branch covers zero effects and also three or more. Neither text
					// variable is written.
					Fsm.Event( NoEffects );
				}
			}
				
			Finish();
		}
	}
}
