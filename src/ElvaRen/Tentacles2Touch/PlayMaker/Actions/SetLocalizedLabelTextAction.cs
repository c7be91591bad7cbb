// disable once CheckNamespace

namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
    using global::ElvaRen.Framework.Localization;

    using HutongGames.PlayMaker;

    /// <summary>
    /// The set localized label text action.
    /// </summary>
    [System.Obsolete]
    [ActionCategory("ElvaRen")]
    public class SetLocalizedLabelTextAction : FsmStateAction
    {
        public FsmObject localizedLabel;

        /// <summary>
        /// The localized text to apply; when it is null, nothing is set.
        /// </summary>
        public LocalizedString localizedString;

        public override void OnEnter()
        {
            // The object variable must hold the UILocalizeLabel component itself. Any other
            // object, including its GameObject, casts to null and leaves the label unchanged.
            var label = this.localizedLabel.Value as UILocalizeLabel;
            if (label != null && this.localizedString != null)
            {
                label.SetLocalizedString(this.localizedString);
            }
        }
    }
}
