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
	}
}
