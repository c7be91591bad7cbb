/*
 * Takes the GameObject in localizedLabel and sets the localized string on its UILocalizeLabel.
 * When FormatText is non-empty, it also passes that text as format strings, then finishes.
 */
namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
    using global::ElvaRen.Framework.Localization;

    using HutongGames.PlayMaker;

    /// <summary>
    /// The set localized label text action_v 2.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class SetLocalizedLabelTextAction_v2 : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UILocalizeLabel))]
        public FsmGameObject localizedLabel;

        /// <summary>
        /// Optional text for SetFormatStrings, applied only after the localized string is set and
        /// only when it is non-empty.
        /// </summary>
        public FsmString FormatText;

        [RequiredField]
        public LocalizedString localizedString;

        public override void OnEnter()
        {
            // Nothing happens unless an object is assigned, it has a UILocalizeLabel, and
            // localizedString is set.
            if (this.localizedLabel.Value != null)
            {
                var label = this.localizedLabel.Value.GetComponent<UILocalizeLabel>();
                if (label != null && this.localizedString != null)
                {
                    label.SetLocalizedString(this.localizedString);

                    if (!string.IsNullOrEmpty(this.FormatText.Value))
                    {
                        label.SetFormatStrings(this.FormatText.Value);
                    }
                }
            }

            this.Finish();
        }
    }
}
