/*
 * PlayMaker state action that, on entering, optionally resets the scroll position of a
 * UIScrollView on the chosen GameObject and then finishes at once.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class UIScrollViewAction : FsmStateAction {
		public FsmBool ResetPosition;
		
		[CheckForComponent(typeof(UIScrollView))]
		public FsmGameObject ScrollView;

		public UIScrollViewAction(){
		}

		public override void Reset(){
			this.ResetPosition = null;
			this.ScrollView = null;
		}

		public override void OnEnter(){
			// A missing GameObject or component leaves scrollView null, so the reset is skipped
			// but the action still finishes.
			UIScrollView scrollView = (this.ScrollView.Value != null) ? this.ScrollView.Value.GetComponent<UIScrollView>() : null;
			if (scrollView != null && this.ResetPosition.Value)
				scrollView.ResetPosition();
			this.Finish();
		}
	}
}
