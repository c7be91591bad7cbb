/*
 * Drives a status panel and the dialogs for social sign-in, cloud-save fetching, log-off and
 * save-overwrite choices, all in response to MessageSystem messages. Awake registers every handler
 * against this GameObject and starts with the panel closed. Most flows open the panel with a
 * progress label and then close it when a result message arrives. Some flows hand off to the
 * dialog messages ShowInfoDialouge and ShowChoiceDialouge, whose button callbacks come back into
 * this class. Two pieces of state link a request to its later reply: the person asking about an
 * overwrite, and whether a Connect was seen before a failure arrived.
 */
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class FacebookLoginController : MonoBehaviour
	{
		#region variables
		// Variables
		[SerializeField] private AnimatedPanel _panel;
		[SerializeField] private UILabel _messageLabel;

        [SerializeField] private LocalizedString _connectingToFacebook;
        [SerializeField] private LocalizedString _connectingToXbox;
		[SerializeField] private LocalizedString _fetchingCloudSave;
		[SerializeField] private LocalizedString _fetchedCloudSaveTrue;
		[SerializeField] private LocalizedString _fetchedCloudSaveFalse;
        [SerializeField] private LocalizedString _ok;

        [SerializeField] private LocalizedString _facebookConnectMessage;
        [SerializeField] private LocalizedString _facebookSwitchCancel;
        [SerializeField] private LocalizedString _facebookSwitchAccept;

        [SerializeField] private LocalizedString _identityConflictMessage;
        [SerializeField] private LocalizedString _identityConflictOkButton;

        [SerializeField] private LocalizedString _facebookAskLogoutMessage;
        [SerializeField] private LocalizedString _facebookAskLogoutCancel;
        [SerializeField] private LocalizedString _facebookAskLogoutAccept;

        [SerializeField] private LocalizedString _askOverwriteSavegameMessage;
        [SerializeField] private LocalizedString _askOverwriteSavegameAccept;
        [SerializeField] private LocalizedString _askOverWriteSavegameCancel;

        [SerializeField] private LocalizedString _connectFailedMessageFacebook;
        [SerializeField] private LocalizedString _connectFailedMessageXbox;
        [SerializeField] private LocalizedString _connectOKButton;

		/// <summary>
		/// Set by OnAskOverwriteSaveGame and read by both reply callbacks. It holds only the latest
		/// request, so if a second request arrives before the player answers, the answer is sent
		/// for the second person.
		/// </summary>
		private Person _askOverwriteSavegamePerson;

		/// <summary>
		/// True from a Connect message until the next success or failure. OnConnectionFailed uses
		/// it so that a failure with no announced "connecting" state shows no error dialog.
		/// </summary>
		private bool _wasConnectionRequested = false;
		#endregion variables

        #region built-in methods
        void Awake ()
		{
			MessageSystem.Register<AskOverwriteSaveGame> (OnAskOverwriteSaveGame, gameObject);

            MessageSystem.Register<Connect>(OnConnect, gameObject);

            MessageSystem.Register<ConnectionSucceeded>(OnConnectionSucceeded, gameObject);
			MessageSystem.Register<ConnectionFailed>(OnConnectionFailed, gameObject);

            MessageSystem.Register<IdentityConflict>(OnIdentityConflict, gameObject);

            MessageSystem.Register<AskLogOff>(OnAskLogoff, gameObject);

			MessageSystem.Register<FetchCloudsave> (OnFetchingCloudSave, gameObject);
			MessageSystem.Register<FetchCloudSaveDone> (OnCloudSaveFetchResult, gameObject);

			// Starts hidden; only OnFetchingCloudSave and OnConnect open it.
			_panel.Close();
        }
		#endregion built-in methods

		#region methods
		private void OnAskOverwriteSaveGame(AskOverwriteSaveGame message) {
			_askOverwriteSavegamePerson = message.Me;

            // The cancel text and callback are passed before the accept ones. Both callbacks
            // answer with the stored person and differ only in the true/false flag.
            MessageSystem.Send(new ShowChoiceDialouge(
                _askOverwriteSavegameMessage,
                _askOverWriteSavegameCancel,
                _askOverwriteSavegameAccept,
                OnDontOverwriteSavegameReply,
                OnOverwriteSavegameReply));
		}

        private void OnIdentityConflict(IdentityConflict message)
        {
            // Reuses ConnectFailedClosed as the OK callback, so dismissing the conflict notice
            // also closes the connecting panel.
            MessageSystem.Send(new ShowInfoDialouge(
                _identityConflictMessage,
                _identityConflictOkButton,
                ConnectFailedClosed));
        }

		private void OnFetchingCloudSave(FetchCloudsave message) {
			_messageLabel.text = _fetchingCloudSave.Text;
			_panel.Open();
		}
		/// <summary>
		/// Both branches show the same OK dialog and differ only in the text, chosen by whether the
		/// fetched cloud save was merged. The progress panel stays open until the player dismisses
		/// the dialog.
		/// </summary>
		private void OnCloudSaveFetchResult(FetchCloudSaveDone message) {
			if (message.WasSaveMerged) {
                MessageSystem.Send(new ShowInfoDialouge(
                    _fetchedCloudSaveTrue,
                    _ok,
					OnCloudSaveFlowComplete));
			}
			else {
				MessageSystem.Send(new ShowInfoDialouge(
                    _fetchedCloudSaveFalse,
                    _ok,
					OnCloudSaveFlowComplete));
			}
		}
		/// <summary>
		/// Runs only from the OK button of the fetch-result dialog, so FetchCloudSaveFlowComplete
		/// is sent after the player has read the result.
		/// </summary>
		private void OnCloudSaveFlowComplete() {
            MessageSystem.Send(new FetchCloudSaveFlowComplete());
            _panel.Close();
		}

        /// <summary>
        /// Any network other than Facebook gets the Xbox label. The flag is set here so that a
        /// later failure is known to belong to a connection shown by this panel.
        /// </summary>
        private void OnConnect(Connect message)
        {
            if (message.Network == SocialAccount.Facebook)
            {
                _messageLabel.text = _connectingToFacebook.Text;
                _panel.Open();
            }
            else
            {
                _messageLabel.text = _connectingToXbox.Text;
                _panel.Open();
            }

            _wasConnectionRequested = true;
        }

        private void OnAskLogoff(AskLogOff message)
        {
            // The cancel callback is null, so cancelling only dismisses the dialog; accepting
            // sends a Facebook LogOff.
            MessageSystem.Send(new ShowChoiceDialouge(
                _facebookAskLogoutMessage, 
                _facebookAskLogoutCancel, 
                _facebookAskLogoutAccept,
                null,
                OnAskLogoffReply));
        }

        private void OnAskLogoffReply()
        {
            MessageSystem.Send(new LogOff(SocialAccount.Facebook));
        }

		private void OnOverwriteSavegameReply() {
			MessageSystem.Send(new ReplyOverwriteSaveGame(_askOverwriteSavegamePerson, true));
		}
		private void OnDontOverwriteSavegameReply() {
			MessageSystem.Send(new ReplyOverwriteSaveGame(_askOverwriteSavegamePerson, false));
		}

        private void OnConnectionSucceeded(ConnectionSucceeded signal)
        {
            _panel.Close();
			_wasConnectionRequested = false;
        }
        private void OnConnectionFailed(ConnectionFailed message)
        {
            // The comparison depends on the declaration order of the FailedReason enum. Reasons
            // declared after CancelledByUser show an error dialog, while CancelledByUser itself
            // and anything declared before it fail silently. A failure with no preceding Connect
            // also stays silent.
            if (_wasConnectionRequested && message.Reason > ConnectionFailed.FailedReason.CancelledByUser)
            {
                if (message.Network == SocialAccount.Facebook)
                {
                    MessageSystem.Send(new ShowInfoDialouge(
                        _connectFailedMessageFacebook,
                        _connectOKButton,
                        ConnectFailedClosed));
                }
                else
                {
                    MessageSystem.Send(new ShowInfoDialouge(
                        _connectFailedMessageXbox,
                        _connectOKButton,
                        ConnectFailedClosed));
                }
            }
            // The panel is closed right away whether or not a dialog was shown. If a dialog is
            // shown, its OK callback calls ConnectFailedClosed a second time.
            ConnectFailedClosed();
			_wasConnectionRequested = false;
        }
        private void ConnectFailedClosed()
        {
			_panel.Close();
        }
		#endregion methods
	}
}
