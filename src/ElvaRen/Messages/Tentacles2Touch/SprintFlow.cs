using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct SprintFlow
	{
		public struct ResetSprintFlow : Message
		{
			/// <summary>
			/// The tier the sprint flow starts again from.
			/// </summary>
			public readonly SprintTier StartingTier;
			
			public ResetSprintFlow(SprintTier startTier)
			{
				StartingTier = startTier;
			}
		}

		public struct StartSprintFlow : Message
		{
		}

		public struct ResetSprintFlowDone : Message
		{
		}

		/// <summary>
		/// Asks PrePitstopInfoQueue to build its queue of pre-pitstop messages.
		/// </summary>
		public struct CompletePrepitstopFlowCreation : Message
		{
		}
	}
}
