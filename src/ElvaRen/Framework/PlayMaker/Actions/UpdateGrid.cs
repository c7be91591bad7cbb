/*
 * PlayMaker action that asks a UIGrid to reposition, either once on entering or, with everyFrame
 * set, on each update for as long as the state stays active.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class UpdateGrid : FsmStateAction {
		[CheckForComponent(typeof(UIGrid))]
		[RequiredField]
		public FsmGameObject component;
		private UIGrid grid;
		public FsmBool everyFrame = false;
		
		public UpdateGrid(){
		}

		public override void Reset(){
			this.component = null;
			this.grid = null;
		}

		public override void OnUpdate(){
			if(!this.everyFrame.Value)
				return;
			this.grid.repositionNow = true;
		}

		public override void OnEnter(){
			// The grid is cached here so OnUpdate can flag it every frame without another
			// component lookup.
			this.grid = this.component.Value.GetComponent<UIGrid>();
			if(!this.grid){
				this.Finish();
				return;
			}
			if(this.everyFrame.Value)
				return;
			this.grid.repositionNow = true;
			this.Finish();
		}
	}
}
