using ElvaRen.Framework;
using ElvaRen.LevelSections;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// The pit stop in a pit-stop section. Lemmy reaching its section starts the approach, reaching
	/// its trigger enters it; the game flows say which pit stops are entered (doEnterPitstop) and
	/// leave them again when the pit stop flow is done.
	/// </summary>
	public class PitStop : MonoBehaviour
	{
		public bool doEnterPitstop;

		/// <summary>
		/// The pit stop a run starts in.
		/// </summary>
		public bool IsOpeningPitstop;

		public LevelSection connectedSection;
		public RenderAndEffectSettings enterSectionRenderSettings;

		void Awake()
		{
			connectedSection = GetComponentInParent<LevelSection>();
		}

		/// <summary>
		/// Broadcast by the section when Lemmy enters it.
		/// </summary>
		void OnSectionEnter()
		{
			if (doEnterPitstop)
			{
				MessageSystem.Send(new StartPitStopApproach());
			}
		}

		/// <summary>
		/// Only a pit stop to be entered reacts to Lemmy; the flows pass the others themselves.
		/// </summary>
		void TriggeredByLemmyEnter(Collider collider)
		{
			if (doEnterPitstop)
			{
				EnterPitStop();
			}
		}

		/// <summary>
		/// A pit stop to be entered stops the run and blocks shooting until it is left; any other
		/// (the intro's, where the tutorial starts) is passed straight through. Reaching a pit stop
		/// other than the one a run opens in ends a sprint.
		/// </summary>
		public void EnterPitStop()
		{
			if (!doEnterPitstop)
			{
				MessageSystem.Send(new ExitFirstPitStop());
				return;
			}
			doEnterPitstop = false;
			if (!IsOpeningPitstop)
			{
				MessageSystem.Send(new SprintEnded(SessionHandler.SprintSession.Gold, SessionHandler.GameSession.RippedEyes, SessionHandler.SprintSession.TimeInSprint));
			}
			MessageSystem.Send(new DisableShootingInput("PitStop"));
			MessageSystem.Send(new EnterPitStop(this));
		}

		public void ExitPitstop()
		{
			MessageSystem.Send(new EnableShootingInput("PitStop"));
			MessageSystem.Send(new ExitPitStop(this));
		}
	}
}
