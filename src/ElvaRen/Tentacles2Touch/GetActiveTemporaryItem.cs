/*
 * Reports the item effect manager's current temporary item. It copies the item into
 * outTemporaryItem, or clears that variable when there is none, and fires HasItem or NoItem to
 * match.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("GameGUI")]
	public class GetActiveTemporaryItem : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmObject outTemporaryItem;

		public FsmEvent NoItem;
		public FsmEvent HasItem;

		public override void Reset()
		{
			outTemporaryItem = null;
			HasItem = null;
		}

		public override void OnEnter()
		{
			if(MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.TemporaryItem != null)
			{
				// The output variable is optional; when it is unassigned, the action only fires
				// the event.
				if(outTemporaryItem != null)
				{
					outTemporaryItem.Value = MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.TemporaryItem;
				}
				
				Fsm.Event(HasItem);
			}
			else
			{
				if(outTemporaryItem != null)
				{
					outTemporaryItem.Value = null;
				}
				
				Fsm.Event(NoItem);
			}
			Finish();
		}
	}
}
