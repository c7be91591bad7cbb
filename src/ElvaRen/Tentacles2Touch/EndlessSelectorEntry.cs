/*
 * A selectable endless-mode tier entry. Awake sets both name labels from the tier at _tierIndex
 * and routes every child button to one click handler. On InitializeMessage, it shows either the
 * highlighted or the plain variant, tinted with the tier colour. A click leads through one or two
 * confirmation dialogs, and the final confirmation switches the session to the endless runner
 * mode. When a cloud merge is pending, a cloud-save fetch is sent before the switch.
 */
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Tentacles2Touch {
    public class EndlessSelectorEntry : MonoBehaviour {
        [SerializeField] private int _tierIndex;
        [SerializeField] private GameObject _currentState;
        /// <summary>
        /// Only one of _currentState and _notCurrentState is active after Initialize, depending on
        /// whether this entry's tier is the current tier.
        /// </summary>
        [SerializeField] private GameObject _notCurrentState;

        [SerializeField] private UISprite _currentStateSprite;
        [SerializeField] private UISprite _notCurrentStateSprite;

        [SerializeField] private UILabel _currentNameLabel;
        [SerializeField] private UILabel _notCurrentNameLabel;

        private void Awake() {
            // All child buttons share the handler, so every clickable part of the entry behaves
            // the same.
            UIButton[] buttons = GetComponentsInChildren<UIButton>();
            for (int i = 0, length = buttons.Length; i < length; i++)
            {
                EventDelegate.Add(buttons[i].onClick, OnSelectorClicked);
            }
            SprintTier tier = SprintTier.GetTierFromIndex(_tierIndex);
            _currentNameLabel.text = tier.Name;
            _notCurrentNameLabel.text = tier.Name;
            // The highlight is set on InitializeMessage rather than in Awake, so it reflects the
            // current tier when that message is sent.
            gameObject.Register<InitializeMessage>(Initialize);
        }

        private void OnSelectorClicked() 
        {
            GlobalLocalizationsManager localizations = GlobalLocalizationsManager.Instance;
            LocalizedString warningLocalizedString = (SessionHandler.Instance.GameMode == GameMode.EndlessRunner) ? localizations.Warnings.AreYouSureYouWantToRestart : localizations.Warnings.SwitchingGameModeWillLooseProgress;
            // Players whose highest tier is below 5 first see a difficulty warning; its callback,
            // OnWarn, then shows the lose-progress dialog. Other players get the lose-progress
            // dialog straight away.
            if (SessionHandler.Instance.SaveGame.HighestTierReached < 5)
            {
                MessageSystem.Send(new ShowChoiceDialouge(
                GlobalLocalizationsManager.Instance.Warnings.EndlessRunnerCanBeHard,
                GlobalLocalizationsManager.Instance.BasicCancel,
                GlobalLocalizationsManager.Instance.BasicOK,
                null,
                OnWarn));
            }
            else
            {
            MessageSystem.Send(new ShowChoiceDialouge(
                GlobalLocalizationsManager.Instance.Warnings.SwitchingGameModeWillLooseProgress,
                GlobalLocalizationsManager.Instance.BasicCancel,
                GlobalLocalizationsManager.Instance.BasicOK,
                null,
                OnChangeGameMode));
                    }
        }

        /// <summary>
        /// Second step of the two-step path: only this dialog's callback leads to the actual mode
        /// change.
        /// </summary>
        private void OnWarn()
        {
            var localizations = GlobalLocalizationsManager.Instance;
                MessageSystem.Send(new ShowChoiceDialouge(
                localizations.Warnings.SwitchingGameModeWillLooseProgress,
                GlobalLocalizationsManager.Instance.BasicCancel,
                GlobalLocalizationsManager.Instance.BasicOK,
                null,
                OnChangeGameMode));
        }
        
        private void OnChangeGameMode() {
            // The fetch message is sent before the switch message, so anything handling both
            // receives the fetch first.
            if (SaveGameHelper.MustDoCloudMerge) {
                MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SocialMessages.FetchCloudsave());
            }

            MessageSystem.Send(new SwitchGameMode(GameMode.EndlessRunner));
        }

        private void Initialize(InitializeMessage message) {
            SprintTier currentTier = SprintTier.CurrentTier;
            // The current variant uses the current tier's colour, and the other variant uses this
            // entry's own tier colour.
            if (currentTier.TierIndex == _tierIndex) {
                _currentState.SetActive(true);
                _notCurrentState.SetActive(false);
                _currentStateSprite.color = currentTier.MainColor;
            }
            else {
                _currentState.SetActive(false);
                _notCurrentState.SetActive(true);
                _notCurrentStateSprite.color = SprintTier.GetTierFromIndex(_tierIndex).MainColor;
            }
        }
    }
}
