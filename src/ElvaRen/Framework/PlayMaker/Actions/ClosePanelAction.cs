/*
 * A PlayMaker action that closes the AnimatedPanel on a GameObject, either at once or with its
 * normal close. It can stay active until the panel reports IsClosed, then send ClosedEvent.
 * OnEnter starts the close, and OnLateUpdate polls for completion while the action is still
 * running.
 */
using ElvaRen.Framework.PlayMaker.Actions;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker.Actions
{
    [ActionCategory("GameGUI")]
    public class ClosePanelAction : FsmStateAction
    {
        [UIHint(UIHint.FsmGameObject)]
        [RequiredField]
        public FsmGameObject Panel;
        public FsmBool WaitForClosed;
        public FsmEvent ClosedEvent;
        public FsmBool Immidiate;

        /// <summary>
        /// Set in OnEnter. OnLateUpdate reads it to poll the panel's state.
        /// </summary>
        private AnimatedPanel cachedPanel;

        public override void Reset()
        {
            Panel = null;
            WaitForClosed = null;
            cachedPanel = null;
            Immidiate = null;
            cachedPanel = null;
        }

        /// <summary>
        /// Polled every late update while the action runs. The action stays unfinished only while a
        /// panel was found, WaitForClosed is true and the panel is not yet closed. In every other
        /// case it finishes on the first call.
        /// </summary>
        public override void OnLateUpdate()
        {
            if(cachedPanel != null && WaitForClosed.Value)
            {
                if(cachedPanel.IsClosed)
                {
                    // ClosedEvent is optional, and the action finishes even when it is unset.
                    if (ClosedEvent != null)
                        Fsm.Event(ClosedEvent);
                    Finish();
                }
            }
            else
            {
                Finish();
            }
        }

        public override void OnEnter()
        {
            if (Panel != null)
            {
                if (Panel.Value != null)
                {
                    cachedPanel = Panel.Value.GetComponent<AnimatedPanel>();
                    if (cachedPanel != null)
                    {
                        // Immidiate is null-checked here, so a missing variable falls back to the
                        // normal close.
                        if (Immidiate != null && Immidiate.Value == true)
                        {
                            cachedPanel.CloseImmidiate();
                        }
                        else
                        {
                            cachedPanel.Close();
                        }
                        // When waiting, OnEnter returns without finishing, and completion is left
                        // to OnLateUpdate.
                        if (!WaitForClosed.Value)
                        {
                            Finish();
                        }
                    }
                    else
                    {
                        // A missing component is logged and the action ends, so the FSM does not
                        // stall.
                        LogError("Tried to close panel, but AnimatedPanel was not found on gameobject " + Panel.Value);
                        Finish();
                    }
                }
                else
                {
                    LogError("ClosePanelAction, panel not set in fsm");
                    Finish();
                }
            }
            else
            {
                Finish();
            }
        }
    }
}
