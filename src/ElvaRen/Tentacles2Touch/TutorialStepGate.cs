/*
 * Sends one tutorial-step analytics message, start or end as configured, the first time something
 * collides with this object while the save shows no pitstop visit.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class TutorialStepGate : MonoBehaviour
	{
		[SerializeField] private StepType Step;
		[SerializeField] private int StepNumber;
		[SerializeField] private string StepName;
		private bool wasSent;

		private void OnCollisionEnter(Collision collision)
		{
			if (!this.wasSent)
			{
				// This returns before wasSent is set, so after a pitstop visit each later
				// collision is rechecked and nothing is reported.
				if (MonoSingleton<SessionHandler>.Instance.SaveGame.HasBeenInPitstop) return;

				if (this.Step == StepType.Start)
				{
					MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.Analytics.TutorialStepStart(this.StepNumber, this.StepName), null);
				}
				else
				{
					MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.Analytics.TutorialStepEnd(this.StepNumber, this.StepName), null);
				}
				this.wasSent = true;
			}
		}

		public enum StepType { Start, End }
	}
}
