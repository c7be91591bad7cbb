/*
 * Declares the level-flow messages: loading and its progress, intro and tutorial, sections, sprint
 * tiers, finishing, and approaching, entering and leaving pit stops. PitStop sends
 * StartPitStopApproach when Lemmy enters the section of a pit stop that is to be entered. When
 * Lemmy reaches that pit stop, it sends EnterPitStop; a pit stop that is not to be entered sends
 * ExitFirstPitStop instead. ExitPitstop sends ExitPitStop, and PitStopFlow sends BeforePrePitStop
 * before the cash-in messages.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct LevelMessages
	{
		public struct BeforePrePitStop : Message
		{
		}

		public struct EndTutorial : Message
		{
		}

		public struct EnterPitStop : Message
		{
			/// <summary>
			/// PitStop passes itself here, so a receiver can tell which pit stop was entered.
			/// </summary>
			public readonly PitStop PitStop;

			public EnterPitStop(PitStop pitStop)
			{
				PitStop = pitStop;
			}
		}

		public struct ExitFirstPitStop : Message
		{
		}

		public struct ExitPitStop : Message
		{
			public readonly PitStop PitStop;

			public ExitPitStop(PitStop pitStop)
			{
				PitStop = pitStop;
			}
		}

		public struct IntroSequenceDone : Message
		{
		}

		public struct LevelPreloadDone : Message
		{
		}

		public struct LoadingInTransitionDone : Message
		{
		}

		public struct LoadingProgress : Message
		{
			/// <summary>
			/// From 0 to 1.
			/// </summary>
			public readonly float Progress;

			public LoadingProgress(float progress)
			{
				Progress = progress;
			}
		}

		public struct LoadingStarted : Message
		{
		}

		public struct NewTierReached : Message
		{
			public readonly SprintTier Tier;

			public NewTierReached(SprintTier tier)
			{
				Tier = tier;
			}
		}

		public struct OnFinishLevel : Message
		{
		}

		public struct OnMainPathReset : Message
		{
		}

		public struct OnSectionEnter : Message
		{
		}

		public struct ReachedPitstopNumber : Message
		{
			public readonly int Number;

			public ReachedPitstopNumber(int number)
			{
				Number = number;
			}
		}

		public struct SprintIsReady : Message
		{
		}

		public struct SprintLoadingInPitstopDone : Message
		{
		}

		public struct StartFinishLevelSequence : Message
		{
		}

		public struct StartPitStopApproach : Message
		{
		}

		public struct StartTutorial : Message
		{
		}

		public struct TransitionInStarted : Message
		{
		}

		public struct TransitionOut : Message
		{
		}
	}
}
