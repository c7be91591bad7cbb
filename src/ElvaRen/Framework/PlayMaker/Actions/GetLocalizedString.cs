/*
 * Copies the current text of a LocalizedString into an FSM string variable when the state is
 * entered and finishes at once. The variable holds that single read of Text.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using global::ElvaRen.Framework.Localization;

    using HutongGames.PlayMaker;

    /// <summary>
    /// The get localized string.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class GetLocalizedString : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmString storeString;
        [RequiredField]
        public LocalizedString localizedString;

        public override void Reset()
        {
            this.storeString = null;
            this.localizedString = null;
        }

        public override void OnEnter()
        {
            // With no localizedString assigned, the variable keeps its previous value.
            if (this.localizedString != null)
            {
                this.storeString.Value = this.localizedString.Text;
            }

            this.Finish();
        }
    }
}
