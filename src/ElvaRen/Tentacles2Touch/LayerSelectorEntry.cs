/*
 * One button in a tier selector. It shows a sprint tier's number, name and required eye count, and
 * it stays hidden until that tier has been reached and the save has been in the pitstop. It
 * highlights itself when it is the current tier. Clicking it asks for confirmation and, on OK,
 * restarts the level from that tier.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class LayerSelectorEntry : MonoBehaviour
	{
		[SerializeField] private int _tierIndex;

		[SerializeField] private GameObject _currentState;
		[SerializeField] private GameObject _notCurrentState;

		[SerializeField] private UISprite _currentStateSprite;
		[SerializeField] private UISprite _notCurrentStateSprite;
		[SerializeField] private UILabel _currentNameLabel;
		[SerializeField] private UILabel _notCurrentNameLabel;
		[SerializeField] private UILabel _tierNumber;
		[SerializeField] private UILabel _eyeCount;

		void Awake ()
		{
			// Every child UIButton triggers the same confirmation, so each clickable part of the
			// entry behaves alike.
			var buttons = GetComponentsInChildren<UIButton> ();
			for (int i = 0; i < buttons.Length; ++i)
			{
                EventDelegate.Add(buttons[i].onClick, OnSelectorClicked);
			}

			var tier = SprintTier.GetTierFromIndex (_tierIndex);
			_eyeCount.text = tier.EyesRequiredToGetToThisTier.ToString ();
			_tierNumber.text = tier.TierNumber.ToString ();
			_currentNameLabel.text = tier.Name;
			_notCurrentNameLabel.text = tier.Name;

            // Initialize runs once now and again on every InitializeMessage, so visibility and
            // highlight follow changes in progress.
            gameObject.Register<InitializeMessage>(Initialize);
			Initialize (new InitializeMessage ());
		}

		private void OnSelectorClicked()
        {
            var strings = GlobalLocalizationsManager.Instance;

            // Campaign mode warns about losing layer progress; any other mode warns about
            // switching game mode.
            var message = SessionHandler.Instance.GameMode == GameMode.Campaign ?
                strings.Warnings.SelectLayerWillLooseProgress :
                strings.Warnings.SwitchingGameModeWillLooseProgress;

            MessageSystem.Send(new ShowChoiceDialouge(
                message,
                strings.BasicCancel,
                strings.BasicOK,
                null,
                OnChoiceLayer));
		}

		private void OnChoiceLayer()
		{
			// A pending cloud merge is requested before the restart message is sent and before the
			// level restarts.
			if (SaveGameHelper.MustDoCloudMerge)
			{
				MessageSystem.Send (new FetchCloudsave ());
			}
			var tier = SprintTier.GetTierFromIndex (_tierIndex);
			MessageSystem.Send (new RestartedFromLayer (tier));
			Core.RestartLevel (tier);
		}

		private void Initialize(InitializeMessage message) 
		{
			// Example: with the highest reached tier at index 2, an entry for index 3 hides
			// itself. Every entry also hides until the save has been in the pitstop.
			if (_tierIndex > SprintTier.HighestTierReached.TierIndex || !SessionHandler.Instance.SaveGame.HasBeenInPitstop)
			{
				gameObject.SetActive (false);
				return;
			}
			gameObject.SetActive (true);
			var currentTier = SprintTier.CurrentTier;
            // During the tutorial no entry is marked current, not even the one matching the
            // current tier.
            if (currentTier.TierIndex == _tierIndex && !CampaignFlow.IsInTutorial)
			{
				_currentState.SetActive (true);
				_notCurrentState.SetActive (false);
				_currentStateSprite.color = currentTier.MainColor;
			}
			else
			{
				_currentState.SetActive (false);
				_notCurrentState.SetActive (true);
				_notCurrentStateSprite.color = SprintTier.GetTierFromIndex(_tierIndex).MainColor;
			}
		}
	}
}
