/*
 * Shows a short toast after a social connection attempt succeeds or fails. Init registers static
 * handlers that keep only the latest message of each kind, so results that arrive before any
 * widget exists are kept. Awake removes those static handlers and switches to per-instance
 * handlers. When IntroSequenceDone arrives, the stored messages become pending flags and a
 * one-second countdown starts. Update then starts at most one toast coroutine per frame, with
 * failure taken before success.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch {
    public class ConnectionStatusWidget : MonoBehaviour {

        [SerializeField] private LocalizedString _connectXboxSucceed;
        [SerializeField] private LocalizedString _connectXboxFail;
        [SerializeField] private LocalizedString _connectFBFail;
        [SerializeField] private LocalizedString _connectFBSucceed;
        [SerializeField] private LocalizedString _connectXboxCancelledMessage;
        [SerializeField] private LocalizedString _conenctoXboxCancelledOk;
  
        [SerializeField] private UILabel _label;
        [SerializeField] private MyImageController _imageController;
        [SerializeField] private AnimatedPanel _connectPanel;

        [SerializeField] private GameObject _xblOnline;
        [SerializeField] private GameObject _xblOffline;

        private ConnectionFailed failedMessage;

        private bool showSucceed;
        private bool showFail;
        /// <summary>
        /// Starting at float.MaxValue keeps Update from showing anything until IntroSequenceDone
        /// sets a real delay. After the delay runs out, the value stays negative, so later results
        /// show on the next frame.
        /// </summary>
        private float _delayFromSpawn = float.MaxValue;

        private string _userName;
        /// <summary>
        /// Nullable statics record whether a message arrived; each new message overwrites the
        /// previous one.
        /// </summary>
        private static ConnectionFailed? connectionFailedMessages;
        private static ConnectionSucceeded? connectionSuccededMessage;

        public static void Init() {
            MessageSystem.Register<ConnectionFailed>(OnConnectionFailed);
            MessageSystem.Register<ConnectionSucceeded>(OnConnectionSucceded);
        }

        private static void DeInit() {
            MessageSystem.UnRegister<ConnectionFailed>(OnConnectionFailed);
            MessageSystem.UnRegister<ConnectionSucceeded>(OnConnectionSucceded);
        }

        private static void OnConnectionSucceded(ConnectionSucceeded message) {
            connectionSuccededMessage = message;
        }

        private static void OnConnectionFailed(ConnectionFailed message) {
            connectionFailedMessages = message;
        }


        private void Awake() {
            // From here on, the instance handlers below receive the messages instead of the static
            // buffer.
            DeInit();

            this._connectPanel.CloseImmidiate();
            MessageSystem.Register<ConnectionSucceeded>(OnConnectSucceeded, gameObject);
            MessageSystem.Register<ConnectionFailed>(OnConnectFailed, gameObject);
            MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.IntroSequenceDone>(IntroSequenceDone, gameObject);
        }

        private void IntroSequenceDone(ElvaRen.Messages.Tentacles2Touch.LevelMessages.IntroSequenceDone message)
        {
            if (connectionFailedMessages != null)
            {
                showFail = true;
                failedMessage = connectionFailedMessages.Value;
                connectionFailedMessages = null;
            }
            if (connectionSuccededMessage != null) {
                showSucceed = true;
                _userName = connectionSuccededMessage.Value.Me.Name;
                connectionSuccededMessage = null;
            }

            // The one-second wait counts from the end of the intro, not from Awake.
            _delayFromSpawn = 1f;
        }

        private void Update() {
            _delayFromSpawn -= Time.deltaTime;

            if (_delayFromSpawn < 0) {
                // If both flags are set, the failure toast starts on this frame and the success
                // toast starts on the next frame.
                if (showFail) {
                    StartCoroutine(ShowFail());
                    showFail = false;
                }
                else if (showSucceed) {
                    StartCoroutine(ShowSucceed());
                    showSucceed = false;
                }
            }
        }

        private void OnConnectFailed(ConnectionFailed message) {
            failedMessage = message;
            showFail = true;
        }

        private void OnConnectSucceeded(ConnectionSucceeded message) {
            showSucceed = true;
            _userName = message.Me.Name;
        }

        private IEnumerator ShowFail() {
            // A user cancellation gets its own text; every other reason uses the generic failure
            // text.
            if (failedMessage.Reason == ConnectionFailed.FailedReason.CancelledByUser) {
                _label.text = _connectXboxCancelledMessage.Text;
            }
            else {
                _label.text = _connectXboxFail.Text;

            }
            _connectPanel.Open();
            yield return new WaitForSeconds(2);
            _connectPanel.Close();
        }

        private IEnumerator ShowSucceed() {
            // The user's name is shown when it is known; an empty name falls back to the localized
            // success text.
            _label.text = string.IsNullOrEmpty(_userName) ? _connectXboxSucceed.Text : _userName;
            // Exactly one of the two indicators is active, chosen by the vault's online flag.
            _xblOnline.SetActive(Vault.IsOnline);
            _xblOffline.SetActive(!Vault.IsOnline);

            _connectPanel.gameObject.SetActive(true);
            _connectPanel.Open();
            yield return new WaitForSeconds(2);
            _connectPanel.Close();
        }
    }
}
