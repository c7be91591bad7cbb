/*
 * Takes a panel from the shop item panel pool, names and parents it, resets its position, rotation
 * and scale, and stores it in outPanel.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
	[ActionCategory("GameGUI")]
	public class AddItemPanelAction : FsmStateAction
	{
		public FsmGameObject parent;
		public FsmString name;
		[RequiredField]
		public FsmBool IsInShop;
		[UIHint(UIHint.Variable)]
		public FsmGameObject outPanel;
		
		public override void OnEnter()
		{
			UnityEngine.GameObject newObject = StaticPooler.GetPool("ItemPanel_Shop").Pop();
			
			// A null name keeps the pooled object's current name.
			newObject.name = name.Value ?? newObject.name;
			
			if(parent.Value != null)
				newObject.transform.parent = parent.Value.transform;
			// Position and rotation are set after parenting, so they are world-space values rather
			// than values relative to the parent.
			newObject.transform.position = UnityEngine.Vector3.zero;
			newObject.transform.rotation = UnityEngine.Quaternion.identity;
			newObject.transform.localScale = UnityEngine.Vector3.one;
			
			outPanel.Value = newObject;
			
			Finish();
		}
	}
}
