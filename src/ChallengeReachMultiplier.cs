/*
 * Polls the score multiplier every frame and completes once it reaches maxProgress; isCompleted
 * stops repeated completion on later frames.
 */
using ElvaRen.Framework;
using UnityEngine;

public class ChallengeReachMultiplier : BaseChallenge
{
    private bool isCompleted = false;
	void Update ()
	{
	    if (!isCompleted && MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.scoreMultiplier >= maxProgress)
	    {
	        isCompleted = true;
            ChallengeCompleted();
	    }
	}
}
