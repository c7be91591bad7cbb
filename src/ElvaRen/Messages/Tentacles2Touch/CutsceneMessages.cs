/*
 * Cutscene message types: Loaded and Ended each carry the AnimatedCutsceneController they concern,
 * so listeners can tell cutscenes apart; TimeResumed carries nothing.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct CutsceneMessages
	{
		public struct Ended : Message
		{
			public readonly AnimatedCutsceneController cutscene;

			public Ended(AnimatedCutsceneController cutscene)
			{
				this.cutscene = cutscene;
			}
		}

		public struct Loaded : Message
		{
			public readonly AnimatedCutsceneController cutscene;

			public Loaded(AnimatedCutsceneController cutscene)
			{
				this.cutscene = cutscene;
			}
		}

		public struct TimeResumed : Message
		{
		}
	}
}
