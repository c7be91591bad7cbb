using System;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// Runs a visit to a pit stop: the cash-in messages (the tutorial's on the tutorial's pit stop),
	/// then the pit stop menu with this sprint's offers; in endless mode the leaderboard comes first.
	/// The game flow is called back when the menu closes. It also keeps what was bought this visit
	/// and which bought items still show as new.
	/// </summary>
	public class PitStopFlow : MonoRSCSingleton<PitStopFlow, PitStopFlow.Creator>
	{
		public struct Creator : SingletonCreator
		{
			string SingletonCreator.ResourcePath { get { return "Core/RSC_PitStopFlow"; } }
		}

		public string pitStopPanel = "PitStop";
		public string leaderboardPanel = "Leaderboard";

		/// <summary>
		/// The offers are drawn by those of these rule sets that may be used.
		/// </summary>
		public ShopOfferRuleSet[] shopRuleSets = new ShopOfferRuleSet[0];

		public ItemType[] ItemsForSaleThisSprint { get; private set; } = new ItemType[0];
		public List<ItemType> ItemsBoughtThisSprint { get; private set; } = new List<ItemType>();

		private readonly List<ItemType> newItems = new List<ItemType>();
		private Action onExit;

		protected override void Awake()
		{
			base.Awake();
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		}

		public static void StartCashInToPitStopFlow(Action onExit)
		{
			Instance.onExit = onExit;
			Instance.ItemsBoughtThisSprint.Clear();
			Instance.CreateShopSelection();
			MessageSystem.Send(new BeforePrePitStop());
			if (CampaignFlow.IsInTutorial)
			{
				PrePitstopInfoQueue.instance.StartTutorialMessages(Instance.OpenPitStopMenu);
			}
			else
			{
				PrePitstopInfoQueue.instance.StartPrePitstopMessages(Instance.OpenPitStopMenu);
			}
		}

		/// <summary>
		/// Shows where the run ranks; the cash-in follows when the leaderboard closes.
		/// </summary>
		public static void StartEndlessLeaderboardFlow(Action onExit)
		{
			UIController.Instance.OpenPanel(Instance.leaderboardPanel, () => StartCashInToPitStopFlow(onExit));
		}

		/// <summary>
		/// The pit stop menu has closed: the player leaves the pit stop.
		/// </summary>
		public void OnClose()
		{
			onExit();
		}

		/// <summary>
		/// A bought item counts as bought this visit and shows as new until its menu is seen.
		/// </summary>
		public void AddNewItem(ItemType item)
		{
			ItemsBoughtThisSprint.Add(item);
			newItems.Add(item);
		}

		public bool HasNewItemInCategory(ItemCategory category, out ItemType item)
		{
			item = newItems.Find(newItem => newItem.IsCategory(category));
			return item != null;
		}

		public void RemoveNewItem(ItemType item)
		{
			newItems.Remove(item);
		}

		public void RemoveNewItemCategory(ItemCategory category)
		{
			newItems.RemoveAll(item => item.IsCategory(category));
		}

		private void OpenPitStopMenu()
		{
			UIController.Instance.OpenPanel(pitStopPanel);
		}

		private void CreateShopSelection()
		{
			ItemsForSaleThisSprint = new ShopItemSelector().CreateSelection(shopRuleSets, ItemLibrary.AllItems.Select(pair => pair.Value));
		}
	}
}
