using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct InputMessages
	{
		public struct AnyInput : Message
		{
		}

		public struct DeviceOrientationChanged : Message
		{
			public readonly DeviceOrientation Orientation;

			public DeviceOrientationChanged(DeviceOrientation orientation)
			{
				Orientation = orientation;
			}
		}

		/// <summary>
		/// Shooting stays off while any disabler name is held.
		/// </summary>
		public struct DisableShootingInput : Message
		{
			public readonly string Disabler;

			public DisableShootingInput(string disabler)
			{
				Disabler = disabler;
			}
		}

		public struct EnableShootingInput : Message
		{
			public readonly string Disabler;

			public EnableShootingInput(string disabler)
			{
				Disabler = disabler;
			}
		}

		/// <summary>
		/// How far an unfinished swipe is towards each power, from 0 to 1: down, left and right.
		/// </summary>
		public struct PowerSwipeUpdated : Message
		{
			public readonly float bombFraction;
			public readonly float shieldFraction;
			public readonly float bezerkFraction;

			public PowerSwipeUpdated(float bombFraction, float shieldFraction, float bezerkFraction)
			{
				this.bombFraction = bombFraction;
				this.shieldFraction = shieldFraction;
				this.bezerkFraction = bezerkFraction;
			}
		}

		public struct SwipeEnded : Message
		{
		}

		public struct SwipeStarted : Message
		{
		}
	}
}
