/*
 * Offers the player, after a sprint, a choice between watching an ad, which credits gold equal to
 * the last cash-in, and skipping. UpdateWidget loads that amount and shows both buttons. Either
 * click hides the buttons, sets readyToContinue and invokes OnUserMessageDone, then clears it.
 */
using UnityEngine;
using System.Collections;
using System;

namespace ElvaRen.Tentacles2Touch
{
	public class WatchAddWidget : MonoBehaviour
	{
		public UILabel sponsorshipSize;

		public UIButton watchAdd;
		public UIButton skipAdd;

		private int goldEarned;

		public bool readyToContinue;

		/// <summary>
		/// Receives true on skip or a successful ad, and false when the ad fails; it is cleared
		/// after each use, so it must be assigned again before the next offer.
		/// </summary>
		internal Action<bool> OnUserMessageDone;

		public UIBlingData coinBling;

		void Awake()
		{
			EventDelegate.Add(watchAdd.onClick, ClickWatchAdd);
			EventDelegate.Add(skipAdd.onClick, ClickSkipAdd);
		}


		public void UpdateWidget()
		{
			goldEarned = SessionHandler.SprintSession.GoldAtLastCashIn;
			readyToContinue = false;
			sponsorshipSize.text = goldEarned.ToString();
			watchAdd.gameObject.SetActive(true);
			skipAdd.gameObject.SetActive(true);
		}

		void ClickWatchAdd()
		{
			watchAdd.gameObject.SetActive(false);
			skipAdd.gameObject.SetActive(false);
			AdHandler.Instance.ShowAd( (published) => {

				if(published == FyberPlugin.AdStatus.OK)
				{
					IdentityHandler.Vault.Credit("Sponsored Run", (uint)goldEarned);

					// For example, 1000 gold gives sqrt(300) ≈ 17, plus 20 makes 37 blings, below
					// the cap of 80.
					int numberOfBlings = Mathf.Min((int)Mathf.Sqrt(goldEarned*0.3f)+20,80);

					// Integer division: 1000/37 is 27, leaving a remainder of 1 that no bling
					// subtracts, so the counter is zeroed when the wait ends.
					int suppresedPerBling = goldEarned/numberOfBlings;

					CoinsToLabel.suppresedWaitingForBling = goldEarned;
					for(int i = 0; i < numberOfBlings; i++)
						coinBling.FireBling( () => { CoinsToLabel.suppresedWaitingForBling -= suppresedPerBling; }, i*0.03f);

					// Waits for the last bling's start delay plus 0.6 s; for 37 blings, 1.11 + 0.6
					// = 1.71 s.
					StartCoroutine(WaitForCoinBling(numberOfBlings*0.03f + 0.6f, () => {
						OnUserMessageDone(true);
						OnUserMessageDone = null;
						CoinsToLabel.suppresedWaitingForBling = 0;
					}));
					
					// analytics
					ElvaRen.Framework.MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.Analytics.SprintDoubleEarning(goldEarned,3));
				}
				else
				{
					ElvaRen.Framework.MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.UIMessages.ShowInfoDialouge(
						ElvaRen.Framework.MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>.Instance.Ads.NoRewardAdText,
						ElvaRen.Framework.MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>.Instance.BasicOK,
						() => {
							OnUserMessageDone(false);
							OnUserMessageDone = null;
					}));

					// analytics
					ElvaRen.Framework.MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.Analytics.SprintDoubleEarning(goldEarned,2));
				}

				// Set as soon as the ad result arrives, before the blings finish or the dialog is
				// dismissed.
				readyToContinue = true;
			});
		}

		IEnumerator WaitForCoinBling(float wait, Action action)
		{
			yield return new WaitForSeconds(wait);
			action();
		}

		void ClickSkipAdd()
		{
			readyToContinue = true;

			OnUserMessageDone(true);
			OnUserMessageDone = null;

			watchAdd.gameObject.SetActive(false);
			skipAdd.gameObject.SetActive(false);

			// analytics
			ElvaRen.Framework.MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.Analytics.SprintDoubleEarning(goldEarned,1));
		}
	}
}
