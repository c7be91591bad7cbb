/*
 * Declares the session and savegame messages: gold, eye and hammer awards, egg cracking, the
 * multiplier increase, restarting from a tier, game-mode switches, and load, save and stats
 * notifications. Payloads sit in readonly fields set by the constructors; the empty structs only
 * signal an event.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct SessionMessages
	{
		public struct AddGold : Message
		{
			public readonly int Amount;
			/// <summary>
			/// True for a picked-up coin, false for a bonus.
			/// </summary>
			public readonly bool FromPickup;

			public AddGold(int amount, bool fromPickup)
			{
				Amount = amount;
				FromPickup = fromPickup;
			}
		}

		public struct AwardEyes : Message
		{
			public readonly int Eyes;

			public AwardEyes(int eyes)
			{
				Eyes = eyes;
			}
		}

		public struct AwardHammer : Message
		{
			public readonly string HammerName;

			public AwardHammer(string hammerName)
			{
				HammerName = hammerName;
			}
		}

		public struct BeforeSave : Message
		{
		}

		public struct CloudLoadDone : Message
		{
			public readonly bool HasNewData;

			public CloudLoadDone(bool hasNewData)
			{
				HasNewData = hasNewData;
			}
		}

		public struct CoinsChanged : Message
		{
		}

		public struct CrackEgg : Message
		{
			public readonly string EggItemKey;

			public CrackEgg(string eggItemKey)
			{
				EggItemKey = eggItemKey;
			}
		}

		public struct IncreaseMultiplier : Message
		{
			public readonly float Increase;

			public IncreaseMultiplier(float increase)
			{
				Increase = increase;
			}
		}

		public struct RestartedFromLayer : Message
		{
			public readonly SprintTier NewStartingTier;

			public RestartedFromLayer(SprintTier newStartingTier)
			{
				NewStartingTier = newStartingTier;
			}
		}

		public struct SavegameLoadDone : Message
		{
			/// <summary>
			/// This has the same shape as CloudLoadDone, but the two are separate types, so a
			/// receiver must register for each one on its own.
			/// </summary>
			public readonly bool HasNewData;

			public SavegameLoadDone(bool hasNewData)
			{
				HasNewData = hasNewData;
			}
		}

		public struct SavegameSaved : Message
		{
		}

		public struct StatsChanged : Message
		{
		}

		public struct SwitchGameMode : Message
		{
			/// <summary>
			/// GameMode.Story and GameMode.Normal have the same value as Campaign, so a switch to
			/// either cannot be told apart from a switch to Campaign.
			/// </summary>
			public readonly GameMode GameMode;

			public SwitchGameMode(GameMode gameMode)
			{
				GameMode = gameMode;
			}
		}
	}
}
