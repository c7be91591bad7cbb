/*
 * Holds OnAdShow, a data-free message type that MessageSystem can send.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct AdMessages
	{
		public struct OnAdShow : Message
		{
		}
	}
}
