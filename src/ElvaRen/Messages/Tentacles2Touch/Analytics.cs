/*
 * Defines the analytics event payloads sent through MessageSystem, nested under Analytics. Most
 * carry readonly fields filled by their constructor, and the empty ones signal an event by their
 * type alone.
 */
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct Analytics
	{
		/// <summary>
		/// BeginRun and BeginLayer each carry only a layer index.
		/// </summary>
		public struct BeginRun : Message
		{
			public readonly int LayerIndex;

			public BeginRun(int layerIndex)
			{
				LayerIndex = layerIndex;
			}
		}

		public struct BeginLayer : Message
		{
			public readonly int LayerIndex;

			public BeginLayer(int layerIndex)
			{
				LayerIndex = layerIndex;
			}
		}

		/// <summary>
		/// EndLayer and RestartLayer report the time as a whole number, while SprintEnded uses a
		/// float.
		/// </summary>
		public struct EndLayer : Message
		{
			public readonly int TimeInLevel;
			public readonly bool IsAlive;

			public EndLayer(int timeInLevel, bool isAlive)
			{
				TimeInLevel = timeInLevel;
				IsAlive = isAlive;
			}
		}

		public struct RestartLayer : Message
		{
			public readonly int TimeInLevel;

			public RestartLayer(int timeInLevel)
			{
				TimeInLevel = timeInLevel;
			}
		}

		public struct MenuShown : Message 
		{
			/// <summary>
			/// Members take implicit values counting from 0, so Main is 0 and ZoomAndEnhance is 17.
			/// </summary>
			public enum MenuType
			{
				Main,
				Pause,
				Shop,
				Eggs,
				Gear,
				Powers,
				Profile,
				Options,
				Connection,
				NotUsed,
				Achievements,
				GoldShop,
				EndScreen,
				BombShop,
				ShieldShop,
				BezerkShop,
				RestartLayer,
				ZoomAndEnhance
			}
			
			public readonly MenuType Menu;
			
			public MenuShown(MenuType menuType)
			{
				Menu = menuType;
			}
		}
		
		public struct PurchasedMicroGood : Message
		{
			public readonly int GoodID;
			
			public PurchasedMicroGood(int goodID)
			{
				GoodID = goodID;
			}
		}
		
		public struct ConsumedMicroGood : Message
		{
			public readonly int GoodID;
			
			public ConsumedMicroGood(int goodID)
			{
				GoodID = goodID;
			}
		}
		
		public struct UpsellResponded : Message
		{
			public readonly int UpsellID;
			public readonly bool WasBought;
			
			public UpsellResponded(int upsellID, bool wasBought)
			{
				UpsellID = upsellID;
				WasBought = wasBought;
			}
		}

		public struct GameViewChanged : Message
		{
			public readonly DeviceOrientation Orientation;

			public GameViewChanged(DeviceOrientation orientation)
			{
				Orientation = orientation;
			}
		}

		public struct SprintEnded : Message
		{
			public readonly int GoldRecieved;
			public readonly int EyesCollected;
			public readonly float TimeInSprint;

			public SprintEnded(int goldRecieved, int eyesCollected, float timeInSprint)
			{
				GoldRecieved = goldRecieved;
				EyesCollected = eyesCollected;
				TimeInSprint = timeInSprint;
			}
		}
        public struct SprintDoubleEarning : Message
        {
            public readonly int GoldRecieved;
            public readonly int WatchedAd;
            public SprintDoubleEarning(int goldRecieved, int watchedAd)
            {
				GoldRecieved = goldRecieved;
				WatchedAd = watchedAd;
			}
        }


		/// <summary>
		/// TutorialStepGate sends this message and TutorialStepEnd, carrying the gate's configured
		/// step number and name.
		/// </summary>
		public struct TutorialStepStart : Message
		{
			public readonly int StepNumber;
			public readonly string StepName;
			
			public TutorialStepStart(int stepNumber, string stepName)
			{
				StepNumber = stepNumber;
				StepName = stepName;
			}
		}

		public struct TutorialStepEnd : Message
		{
			public readonly int StepNumber;
			public readonly string StepName;

			public TutorialStepEnd(int stepNumber, string stepName)
			{
				StepNumber = stepNumber;
				StepName = stepName;
			}
		}

		/// <summary>
		/// Unlike the other messages, these fields are writable. Each constructor fills one of
		/// Reward or RewardItem and sets the other to null.
		/// </summary>
		public struct AdShown : Message
		{
			public ItemType RewardItem;
			public ItemTypeAdReward Reward;
			public int			GoldReward;
			public bool			WasVideo;

			/// <summary>
			/// GoldReward is taken from reward.GoldReward when the message is built.
			/// </summary>
			public AdShown(ItemTypeAdReward reward, bool wasVideo)
			{
				Reward = reward;
				// Every field is assigned explicitly, so the unused reward slot is null here and
				// GoldReward is 0 in the other constructor.
				RewardItem = null;
				GoldReward = reward.GoldReward;
				WasVideo = wasVideo;
			}

			public AdShown(ItemType reward, bool wasVideo)
			{
				RewardItem = reward;
				Reward = null;
				GoldReward = 0;
				WasVideo = wasVideo;
			}
		}

		/// <summary>
		/// The empty messages carry no data; receivers react to the message type alone.
		/// </summary>
		public struct IntroShown : Message
		{
		}

		public struct IntroSkip : Message
		{
		}

		public struct PauseGame : Message
		{
		}

		public struct SaveGameMerged : Message
		{
		}

		public struct UnpauseGame : Message
		{
		}

		public struct UpsellPresented : Message
		{
		}
	}
}
