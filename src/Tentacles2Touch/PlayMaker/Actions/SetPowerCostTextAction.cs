/*
 * Writes an item's price as plain text into the UILabel on the given game object. It does nothing
 * when the object, its label component or the item is missing, or when the object is not an item.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace Tentacles2Touch.PlayMaker.Actions
{
	[ActionCategory("GameGUI")]
	public class SetPowerCostTextAction : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject label;

		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmObject item;
		
		public override void OnEnter()
		{
			if(this.label != null && this.label.Value != null && this.item != null)
			{
				UILabel uiLabel = this.label.Value.GetComponent<UILabel>();
				ItemType currentItem = this.item.Value as ItemType;
				if(currentItem != null && uiLabel != null)
				{
					uiLabel.text = (currentItem.Price).ToString();
				}
			}
			
			Finish();
		}
	}
}
