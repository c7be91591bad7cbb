/*
 * Completes on the first BombActivated message received between Start and destruction; no progress
 * count is involved.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class ChallengeSingleRunUseBomb : BaseChallenge {

	void Start()
	{
	    MessageSystem.Register<BombActivated>(LemmyPowerBomb, gameObject);
	}
	void OnDestroy()
	{
	    MessageSystem.UnRegister<BombActivated>(LemmyPowerBomb);
	}
	void LemmyPowerBomb(BombActivated message)
	{
	    ChallengeCompleted();
	}
}
