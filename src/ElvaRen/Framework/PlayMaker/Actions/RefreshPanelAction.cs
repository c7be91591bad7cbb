/*
 * Marks an AnimatedPanel for refresh by setting its WantsRefresh flag and finishes at once,
 * leaving the refresh itself to the panel.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The refresh panel action.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class RefreshPanelAction : FsmStateAction
    {
        [UIHint(UIHint.FsmGameObject)]
        public FsmOwnerDefault gameObject;

        public override void Reset()
        {
            this.gameObject = null;
        }

        public override void OnEnter()
        {
            // The target is the FSM owner or the chosen object, as FsmOwnerDefault selects;
            // objects without an AnimatedPanel are ignored.
            var panel = this.Fsm.GetOwnerDefaultTarget(this.gameObject).GetComponent<AnimatedPanel>();
            if (panel != null)
            {
                panel.WantsRefresh = true;
            }

            this.Finish();
        }
    }
}
