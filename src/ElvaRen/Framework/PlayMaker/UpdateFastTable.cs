/*
 * PlayMaker action that repositions a UIFastTable once on entering, or on every update while
 * everyFrame is set.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker
{
	[ActionCategory("ElvaRen")]
	public class UpdateFastTable : FsmStateAction {
		[CheckForComponent(typeof(UIFastTable))]
		[RequiredField]
		public FsmGameObject uiTableComponent;
		private UIFastTable table;
		public FsmBool fastUpdate;
		public FsmBool everyFrame = false;
		
		public UpdateFastTable(){
		}
		
		public override void Reset(){
			this.uiTableComponent = null;
			this.table = null;
			this.everyFrame = null;
			this.fastUpdate = null;
		}

		public override void OnUpdate(){
			if(this.everyFrame.Value){
				// fastUpdate chooses FastReposition over Reposition only in this per-frame path.
				if(this.fastUpdate.Value){
					this.table.FastReposition();
				}else{
					this.table.Reposition();
				}
			}
		}
		
		public override void OnEnter(){
			this.table = this.uiTableComponent.Value.GetComponent<UIFastTable>();
			// A GameObject without a UIFastTable ends the action at once.
			if(!this.table){
				this.Finish();
				return;
			}
			if(this.everyFrame.Value)
				return;
			// The one-shot path calls the full Reposition whatever fastUpdate holds.
			this.table.Reposition();
			this.Finish();
		}
	}
}
