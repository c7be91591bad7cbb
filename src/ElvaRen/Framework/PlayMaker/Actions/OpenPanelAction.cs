/*
 * Opens an AnimatedPanel, either animated or immediately, and can keep the state running until the
 * panel reports that it is open. OnEnter caches the panel component and starts the open. When
 * WaitForOpened is true, the action stays active and OnLateUpdate polls cachedPanel.IsOpen each
 * frame; once it is true, it sends OpenedEvent and finishes. Objects without an AnimatedPanel are
 * simply activated.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The open panel action.
    /// </summary>
    [ActionCategory("GameGUI")]
    public class OpenPanelAction : FsmStateAction
    {
        [UIHint(UIHint.FsmGameObject)]
        [RequiredField]
        public FsmGameObject Panel;

        public FsmBool WaitForOpened;

        public FsmEvent OpenedEvent;

        public FsmBool Immidiate;

        /// <summary>
        /// Set in OnEnter and read in OnLateUpdate; it is the only state carried between the two
        /// calls.
        /// </summary>
        private AnimatedPanel cachedPanel;

        public override void Reset()
        {
            this.Panel = null;
            this.WaitForOpened = null;
            this.OpenedEvent = null;
            this.cachedPanel = null;
            this.Immidiate = null;
        }

        public override void OnLateUpdate()
        {
            // If no panel was cached or waiting is off, there is nothing to poll, so the action
            // finishes here.
            if (this.cachedPanel != null && this.WaitForOpened.Value)
            {
                if (this.cachedPanel.IsOpen)
                {
                    if (this.OpenedEvent != null)
                    {
                        this.Fsm.Event(this.OpenedEvent);
                    }

                    this.Finish();
                }
            }
            else
            {
                this.Finish();
            }
        }

        public override void OnEnter()
        {
            if (this.Panel != null)
            {
                if (this.Panel.Value != null)
                {
                    this.cachedPanel = this.Panel.Value.GetComponent<AnimatedPanel>();
                    if (this.cachedPanel != null)
                    {
                        // Immidiate may be null; then, just as with false, the animated Open is
                        // used.
                        if (this.Immidiate != null && this.Immidiate.Value)
                        {
                            this.cachedPanel.OpenImmidiate();
                        }
                        else
                        {
                            this.cachedPanel.Open();
                        }

                        if (!this.WaitForOpened.Value)
                        {
                            this.Finish();
                        }
                    }
                    else
                    {
                        this.LogError("Trying to open panel on gameobject, but no animatedpanel found");
                        // For objects without an AnimatedPanel, the GameObject is activated
                        // directly so it still appears.
                        this.Panel.Value.gameObject.SetActive(true);
                        this.Finish();
                    }
                }
                else
                {
                    this.LogError("OpenPanelAction, panel not set");
                    this.Finish();
                }
            }
            else
            {
                this.Finish();
            }
        }
    }
}
