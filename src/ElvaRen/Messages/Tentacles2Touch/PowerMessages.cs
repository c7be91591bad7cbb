/*
 * Declares the power-up messages: activation and deactivation pairs with no payload, a bomb result
 * that carries a kill count, and two messages that carry an ItemTypePowerResource. All of them are
 * immutable structs implementing Message, grouped inside PowerMessages only to give them a shared
 * name.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct PowerMessages
	{
		public struct BezerkActivated : Message
		{
		}

		public struct BezerkDeactivated : Message
		{
		}

		public struct BombActivated : Message
		{
		}

		/// <summary>
		/// Sent when a bomb has gone off, with the number of enemies it killed.
		/// </summary>
		public struct BombRoundoff : Message
		{
			public readonly int DeathCount;

			public BombRoundoff(int deathCount)
			{
				DeathCount = deathCount;
			}
		}

		public struct PowerUnlocked : Message
		{
			public readonly ItemTypePowerResource Power;

			public PowerUnlocked(ItemTypePowerResource power)
			{
				Power = power;
			}
		}

		public struct ShieldActivated : Message
		{
		}

		public struct ShieldDeactivated : Message
		{
		}

		public struct UnlockPower : Message
		{
			public readonly ItemTypePowerResource Power;

			public UnlockPower(ItemTypePowerResource power)
			{
				Power = power;
			}
		}
	}
}
