/*
 * Declares the one message that carries a SprintData to its receivers.
 */
using ElvaRen.Framework;
using ElvaRen.LevelSections;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct SectionMessages
	{
		public struct SprintDataLoaded : Message
		{
			public readonly SprintData SprintData;

			public SprintDataLoaded(SprintData sprintData)
			{
				SprintData = sprintData;
			}
		}
	}
}
