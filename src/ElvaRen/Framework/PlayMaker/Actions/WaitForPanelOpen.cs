/*
 * PlayMaker action that keeps its state waiting until the AnimatedPanel on the given GameObject
 * reports IsOpen, checked each late update.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class WaitForPanelOpen : FsmStateAction {
		[UIHint(UIHint.FsmGameObject)]
		[RequiredField]
		public FsmGameObject panel;
		private AnimatedPanel animatedPanel;

		public WaitForPanelOpen(){
		}

		public override void Reset(){
			this.panel = null;
			this.animatedPanel = null;
		}

		public override void OnLateUpdate(){
			if(this.animatedPanel != null){
				if(!this.animatedPanel.IsOpen)
					return;
				this.Finish();
			}else{
				this.Finish();
			}
		}

		public override void OnEnter(){
			if(this.panel != null && this.panel.Value != null){
				this.animatedPanel = this.panel.Value.GetComponent<AnimatedPanel>();
			}else{
				// A missing panel is logged and finishes right away, whereas a panel without
				// AnimatedPanel ends on the next late update.
				this.LogError("Panel was null");
				this.Finish();
			}
		}
	}
}
