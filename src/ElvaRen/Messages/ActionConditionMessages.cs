/*
 * Holds one data-free message type, ResetAllConditions, for MessageSystem.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages
{
	public struct ActionConditionMessages
	{
		public struct ResetAllConditions : Message
		{
		}
	}
}
