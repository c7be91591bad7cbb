/*
 * Branches on whether an FSM texture variable is empty: OnEnter sends IsNull or NotNull and
 * finishes in the same frame.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The is texture null.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class IsTextureNull : FsmStateAction
    {
        [RequiredField]
        public FsmTexture texture;

        public FsmEvent IsNull;

        public FsmEvent NotNull;

        public override void Reset()
        {
            this.texture = null;
            this.IsNull = null;
            this.NotNull = null;
        }

        public override void OnEnter()
        {
            // The comparison uses UnityEngine.Object equality, so a destroyed texture also counts
            // as null and takes the IsNull branch.
            if (this.texture.Value == null)
            {
                this.Fsm.Event(this.IsNull);
            }
            else
            {
                this.Fsm.Event(this.NotNull);
            }

            this.Finish();
        }
    }
}
