/*
 * Finds the nearest ancestor that carries a PlayMakerFSM component and stores that ancestor's
 * GameObject in storeFsm.
 */
namespace ElvaRen.Framework.PlayMaker
{
    using HutongGames.PlayMaker;

    using UnityEngine;

    /// <summary>
    /// The get parent fsm.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class GetParentFSM : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject storeFsm;

        public override void Reset()
        {
            this.storeFsm = null;
        }

        public override void OnEnter()
        {
            // The search starts at the parent, so an FSM on this object itself is never picked.
            var tr = this.Fsm.GameObject.transform.parent;

            if (tr != null)
            {
                while(tr != null)
                {
                    var fsm = tr.GetComponent<PlayMakerFSM>();
                    if (fsm != null)
                    {
                        this.storeFsm.Value = fsm.gameObject;
                        // Clearing tr ends the loop at the first match. If no ancestor has an FSM,
                        // storeFsm keeps its old value.
                        tr = null;
                    }
                    else
                    {
                        tr = tr.transform.parent;
                    }
                }
            }

            this.Finish();
        }
    }
}
