/*
 * Messages about network state: one reports whether the game is online, and the other is a
 * field-less request.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct WindowsMessages
	{
		public struct NetworkStatusChanged : Message
		{
			public readonly bool IsOnline;

			public NetworkStatusChanged(bool isOnline)
			{
				IsOnline = isOnline;
			}
		}

		public struct RequestNetworkStatusChanged : Message
		{
		}
	}
}
