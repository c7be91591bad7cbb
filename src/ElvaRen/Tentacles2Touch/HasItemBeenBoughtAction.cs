/*
 * PlayMaker action that checks whether an item is in the pit stop's list of items bought this
 * sprint. It sends TrueEvent or FalseEvent and writes the same answer into outResult.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using System.Linq;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class HasItemBeenBoughtAction : FsmStateAction
	{
		[RequiredField]
		[ObjectType(typeof(ItemType))]
		public FsmObject ItemType;
		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;

		[UIHint(UIHint.Variable)]
		public FsmBool outResult;

		public override void Reset()
		{
			this.ItemType = null;
			this.TrueEvent = null;
			this.FalseEvent = null;
			this.outResult = null;
		}
		
		public override void OnEnter()
		{
			// A value of any other type becomes null here and is handled the same as an unset
			// item.
			ItemType itemType = this.ItemType.Value as ItemType;
			if (itemType != null)
			{
				if (PitStopFlow.Instance.ItemsBoughtThisSprint.Contains(itemType))
				{
					Fsm.Event(this.TrueEvent);
					this.outResult.Value = true;
				}
				else
				{
					Fsm.Event(this.FalseEvent);
					this.outResult.Value = false;
				}
			}
			else
			{
				// On this path no event is sent and outResult keeps its value, but the action
				// still finishes.
				LogError("Item not set or wrong type + " + this.ItemType.Value);
			}

			Finish();	
		}
	}
}
