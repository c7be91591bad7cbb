/*
 * Shows a blocking "contacting store" panel while a purchase or restore is in progress. Purchase
 * and restore requests open the panel, and their completion messages close it. The panel starts
 * closed.
 */
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;

namespace ElvaRen.Tentacles2Touch {
    public class ContactingAppstoreController : MonoBehaviour {

        [SerializeField] private AnimatedPanel _panel;

        /// <summary>
        /// Guards InitMessageRegisters so that the four handlers are registered at most once per
        /// instance.
        /// </summary>
        private bool m_messagesRegistered;

        private void Awake() {
			_panel.Close();
            InitMessageRegisters();
        }

        private void OnDisable() {
            // Because Awake has already set the flag, this call registers nothing when Awake ran
            // first.
            InitMessageRegisters();
        }

        private void InitMessageRegisters() {
            if (!m_messagesRegistered)
            {
                MessageSystem.Register<PurchaseIAP>(OnPurchaseStart, gameObject);
                MessageSystem.Register<IAPPurchaseDone>(OnPurchaseDone, gameObject);
                MessageSystem.Register<RestorePurchases>(OnRestorePurchases, gameObject);
                MessageSystem.Register<RestorePurchasesDone>(OnRestorePurchasesDone, gameObject);
                m_messagesRegistered = true;
            }
        }

        private void OnPurchaseStart(PurchaseIAP message) {
			_panel.Open();
		}

        private void OnPurchaseDone(IAPPurchaseDone message)
        {
            _panel.Close();
        }


		private void OnRestorePurchases(RestorePurchases message) {
            _panel.Open();
        }

        private void OnRestorePurchasesDone(RestorePurchasesDone message)
        {
            _panel.Close();
        }
	}
}
