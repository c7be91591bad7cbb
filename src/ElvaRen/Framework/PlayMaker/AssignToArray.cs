/*
 * A PlayMaker action that stores one GameObject into a chosen slot of an array of FSM GameObject
 * variables, then finishes.
 */
namespace ElvaRen.Framework.PlayMaker
{
    using UnityEngine;

    using HutongGames.PlayMaker;

    [ActionCategory("ElvaRen")]
    public class AssignToArray : FsmStateAction
    {
        public FsmGameObject[] objects;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt index;
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmGameObject newValue;

        public override void Reset()
        {
            objects = null;
            index = null;
            newValue = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            // index.Value is not range-checked. A value below 0 or at least objects.Length throws
            // IndexOutOfRangeException.
            objects[index.Value].Value = newValue.Value;
            Finish();
        }
    }
}
