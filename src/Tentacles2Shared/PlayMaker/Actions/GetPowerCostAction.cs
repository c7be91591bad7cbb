/*
 * PlayMaker action that reads an item's Price when entered and stores it both as an int and as its
 * string form.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;
using ElvaRen.LevelSections;

namespace Tentacles2Shared.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class GetPowerCostAction : FsmStateAction
	{
		[ObjectType(typeof(ItemType))]
		[RequiredField]
		public FsmObject ItemType;

		[UIHint(UIHint.Variable)]
		public FsmInt storeCost;

		[UIHint(UIHint.Variable)]
		public FsmString storeCostString;

		public override void OnEnter()
		{

			// If ItemType is unset or empty, nothing is written and nothing is logged.
			if (this.ItemType != null && this.ItemType.Value != null)
			{
				ItemType itemType = this.ItemType.Value as ItemType;

				if(itemType != null )
				{
					this.storeCost.Value	= itemType.Price;
					this.storeCostString.Value = itemType.Price.ToString();
				}
				else
				{
					// The log includes the FSM's name so the state machine holding the wrong
					// object can be found.
					Debug.LogError("GetPowerCostAction: ItemType is not an ItemType, " + 
					               "fsm: " + this.Fsm.Name);
				}				
			}		

			Finish();
		}

	}
}
