/*
 * Enables or disables every NGUI UIButton under a parent in one PlayMaker step. OnEnter collects
 * the buttons, sets each one's isEnabled from Activate, refreshes its colour and then finishes at
 * once.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using Random = UnityEngine.Random;

namespace ElvaRen.Tentacles2Touch
{
    /// <summary>
    /// This action activates all UIButtons in Childs
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class ActivateAllColliders : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject Parent;
        [RequiredField]
        public FsmBool Activate;
        public FsmBool Immediate;
        
        public override void Reset()
        {
            Parent = null;
            Activate = null;
        }

        public override void OnEnter()
        {
            // A null parent skips the loop, but the action still finishes.
            if (Parent.Value != null)
            {
                // Passing true also gathers buttons on inactive children, and a UIButton on the
                // parent itself is included.
                var buttons = Parent.Value.GetComponentsInChildren<UIButton>(true);
                foreach (var button in buttons)
                {
                    button.isEnabled = Activate.Value;
                    button.UpdateColor(Immediate.Value);
                }
            }

            Finish();
        }
    }
}
