/*
 * Animates a UIScrollBar's value from its current position to scrollTo over duration seconds.
 * OnEnter records the start value and resets progress. OnLateUpdate then adds frame time to
 * progress and interpolates until progress reaches duration, then finishes. A duration of zero or
 * less jumps straight to the target.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    using UnityEngine;

    /// <summary>
    /// The scroll to action.
    /// </summary>
    [ActionCategory("GameGUI")]
    public class ScrollToAction : FsmStateAction
    {
        [CheckForComponent(typeof(UIScrollBar))]
        [RequiredField]
        public FsmGameObject scrollBar;

        [RequiredField]
        public FsmFloat scrollTo;

        [RequiredField]
        public FsmFloat duration;

        private UIScrollBar uiScrollBar;

        private float progress;

        private float startPosition;

        public override void Reset()
        {
            this.scrollBar = null;
            this.scrollTo = null;
            this.duration = null;
        }

        public override void OnLateUpdate()
        {
            if (this.progress < this.duration.Value)
            {
                this.progress += Time.deltaTime;
                this.progress = Mathf.Clamp(this.progress, 0, this.duration.Value);
                // Example: start 0.2, target 1.0, duration 0.5. A 0.1 s frame gives progress 0.1,
                // t 0.2 and value 0.2 + 0.8 × 0.2 = 0.36. Clamping makes the final step land
                // exactly on the target.
                this.uiScrollBar.value = Mathf.Lerp(this.startPosition, this.scrollTo.Value, this.progress / this.duration.Value);
            }
            else
            {
                this.Finish();
            }
        }

        public override void OnEnter()
        {
            this.uiScrollBar = this.scrollBar.Value.GetComponent<UIScrollBar>();

            if (this.duration.Value <= 0.0f)
            {
                this.uiScrollBar.value = this.scrollTo.Value;
                this.Finish();
                return;
            }

            this.progress = 0.0f;
            this.startPosition = this.uiScrollBar.value;
        }
    }
}
