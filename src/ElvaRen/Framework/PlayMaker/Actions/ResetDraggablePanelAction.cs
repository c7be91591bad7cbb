/*
 * Resets a UIScrollView's position twice: once immediately and once more after two end-of-frame
 * waits, through a coroutine. The action itself finishes in the same frame, so the delayed reset
 * can run after the state has already moved on.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using System.Collections;

    using HutongGames.PlayMaker;

    using UnityEngine;

    /// <summary>
    /// The reset draggable panel action.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class ResetDraggablePanelAction : FsmStateAction
    {
        [CheckForComponent(typeof(UIScrollView))]
        public FsmGameObject ScrollView;

        public override void Reset()
        {
            this.ScrollView = null;
        }

        public override void OnEnter()
        {
			if(this.ScrollView.Value != null)
			{
				var draggablePanel = this.ScrollView.Value.GetComponent<UIScrollView>();
				if(draggablePanel != null)
				{
                    draggablePanel.ResetPosition();
                    // Running the coroutine on the scroll view ties it to that component: Unity
                    // stops it if the object is deactivated or destroyed.
                    draggablePanel.StartCoroutine(this.ResetPosition(draggablePanel));
				}
			}
			
            this.Finish();
        }

        private IEnumerator ResetPosition(UIScrollView scrollView)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            scrollView.ResetPosition();
        }
    }
}
