/*
 * Two PlayMaker actions that route UIButton clicks into FSM events. The obsolete version sets up
 * an NGUIPlayMakerListener component on the button, while V2 adds a delegate to the button's
 * onClick list that sends the chosen event to the chosen target.
 */
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker.Actions
{
    using System;
    using UnityEngine;
    /// <summary>
    /// PlayMaker hook for UIButton mouse events (OnClick).
    /// </summary>
    [ActionCategory("GameGUI")]
    [Obsolete()]
    public class ButtonListenerAction : FsmStateAction
    {
        public FsmEvent OnClick;
        public FsmGameObject Button;
        public FsmGameObject TargetFsm;
        public FsmBool IsGlobal;

        public ButtonListenerAction()
        {

        }

        /// <summary>
        /// Does nothing when no button is set. Either way the action finishes at once, and the
        /// listener component stays in place to handle later clicks.
        /// </summary>
        public override void OnEnter()
        {
            if (Button.Value != null)
            {

                // Reuses the listener already on the button, or adds one if there is none.
                NGUIPlayMakerListener listener = Button.Value.gameObject.GetComponent<NGUIPlayMakerListener>();
                if (listener == null)
                {
                    listener = Button.Value.gameObject.AddComponent<NGUIPlayMakerListener>();
                }
                // The target FSM is optional here, so listener.targetFSM is only overwritten when
                // a target object is given.
                if(TargetFsm.Value != null)
                {
                    listener.targetFSM = TargetFsm.Value.GetComponent<PlayMakerFSM>();
                }
                listener.IsGlobal = IsGlobal.Value;
                // The event is passed on by name, not as the FsmEvent object.
                listener.onClickEvent = OnClick.Name;
                // Runs after every listener field has been assigned.
                listener.Initialize();
            }

            Finish();
        }
    }

    [ActionCategory("GameGUI")]
    public class ButtonListenerActionV2 : FsmStateAction
    {
        [RequiredField]
        public FsmEvent OnClick;
        public FsmEventTarget Target;
        [RequiredField]
        [CheckForComponent(typeof(UIButton))]
        public FsmGameObject Button;

        public override void Reset()
        {
            OnClick = null;
            Button = null;
            Target = null;
        }

        /// <summary>
        /// The click handler is added to the button's onClick delegate list, and the action
        /// finishes at once. From then on, clicks reach SendClick whether this state is active or
        /// not.
        /// </summary>
        public override void OnEnter()
        {
            if (Button.Value != null && Target != null)
            {
                UIButton btn = Button.Value.GetComponent<UIButton>();
                EventDelegate.Add(btn.onClick, SendClick);
            }
            Finish();
        }

        /// <summary>
        /// Puts the button into the event data before sending the event, so the receiving state can
        /// read which button was clicked.
        /// </summary>
        private void SendClick()
        {
            Fsm.EventData.GameObjectData = Button.Value;
            Fsm.Event(Target, OnClick);
        }
    }
}
