/*
 * Holds serialized references for a two-option choice dialog: a panel, a message label, and a
 * label and button for each choice.
 */
using UnityEngine;

namespace ElvaRen.Tentacles2Touch {
    public class ChoiceController : MonoBehaviour {

        [SerializeField] private AnimatedPanel _panel;
        [SerializeField] private UILabel _messageLabel;
        [SerializeField] private UILabel _choiceALabel;
        [SerializeField] private UILabel _choiceBLabel;
        [SerializeField] private UIButton _choiceAButton;
        [SerializeField] private UIButton _choiceBButton;
    }
}
