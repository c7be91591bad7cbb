using UnityEngine;

public class FinalScoreToLabel : MonoBehaviour
{
	public UILabel label;
	public int CurrentScore;
	public float CurrentProgress;
	public float CountingSpeed = 5;

	/// <summary>
	/// Starts counting at the first tier's eye target and moves one per step toward the ripped-eye
	/// total.
	/// </summary>
	private void OnEnable ()
	{
		if(SessionHandler.GameSession.initialTier != null)
		{
			CurrentScore = SessionHandler.GameSession.initialTier.RequiredEyesToComplete;
			label.text = CurrentScore.ToString();
			CurrentProgress = Time.realtimeSinceStartup;
		}
	}

	private void Update ()
	{
		// Counts upward or downward toward the total and stops once it is reached.
		if(SessionHandler.GameSession.initialTier != null && CurrentScore != SessionHandler.GameSession.RippedEyes)
		{
			// One step every 1/CountingSpeed seconds of real time, e.g. five per second at
			// the default speed.
			if (Time.realtimeSinceStartup - CurrentProgress > (1 / CountingSpeed))
			{
				CurrentScore += CurrentScore < SessionHandler.GameSession.RippedEyes ? 1 : -1;
				CurrentProgress = Time.realtimeSinceStartup;
			}
			label.text = CurrentScore.ToString();
		}
	}
}
