/*
 * Declares two messages with no payload that signal time starting and stopping.
 */
namespace ElvaRen.Framework
{
	public struct TimeMessages
	{
		public struct TimeStarted : Message
		{
		}

		public struct TimeStopped : Message
		{
		}
	}
}
