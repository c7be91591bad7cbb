/*
 * Four data-free debug message types, grouped in one holder struct for MessageSystem.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct DebugMessages
	{
		public struct CancelComment : Message
		{
		}

		public struct GetComment : Message
		{
		}

		public struct ReceivedComment : Message
		{
		}

		public struct SkipToNextPitstop : Message
		{
		}
	}
}
