/*
 * Writes an FSM string into the text of an NGUI UILabel found on the given GameObject and finishes
 * at once. A missing object or label component makes it do nothing.
 */
namespace Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The set label text action.
    /// </summary>
    [ActionCategory("NGUI")]
    public class SetLabelTextAction : FsmStateAction
    {
        [RequiredField]
        public FsmString text;

        [RequiredField]
        public FsmGameObject label;

        public override void Reset()
        {
            this.label = null;
            this.text = null;
        }

        public override void OnEnter()
        {
            if (this.label.Value != null)
            {
                var l = this.label.Value.GetComponent<UILabel>();
                if (l != null)
                {
                    // The value is read on entry, so later changes to the text variable do not
                    // reach the label.
                    l.text = this.text.Value;
                }
            }

            this.Finish();
        }
    }
}
