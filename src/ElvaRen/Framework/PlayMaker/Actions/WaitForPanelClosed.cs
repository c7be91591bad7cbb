/*
 * PlayMaker action that keeps its state waiting until the UICachedPanel on the given GameObject
 * reports IsClosed, checked in late update.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class WaitForPanelClosed : FsmStateAction {
		[UIHint(UIHint.FsmGameObject)]
		[RequiredField]
		public FsmGameObject panel;
		private UICachedPanel cachedPanel;

		public WaitForPanelClosed(){
		}

		public override void Reset(){
			this.panel = null;
			this.cachedPanel = null;
		}

		public override void OnLateUpdate(){
			if(this.cachedPanel != null){
				if(!this.cachedPanel.IsClosed)
					return;
				this.Finish();
			}else{
				// No UICachedPanel was found on the object, so the wait ends on the first late
				// update instead of blocking.
				this.Finish();
			}
		}
		
		public override void OnEnter(){
			if(this.panel != null && this.panel.Value != null){
				this.cachedPanel = this.panel.Value.GetComponent<UICachedPanel>();
			}else{
				this.Finish();
			}
		}
	}
}
