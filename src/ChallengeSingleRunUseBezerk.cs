/*
 * Completes as soon as a BezerkActivated message arrives after Start subscribes; destroying the
 * object removes the subscription.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class ChallengeSingleRunUseBezerk : BaseChallenge {

	// Use this for initialization
	void Start()
	{
	    MessageSystem.Register<BezerkActivated>(OnLemmyPowerBezerk, gameObject);
	}

	void OnDestroy()
	{
	    MessageSystem.UnRegister<BezerkActivated>(OnLemmyPowerBezerk);
	}

	void OnLemmyPowerBezerk(BezerkActivated message)
	{
	    ChallengeCompleted();
	}
}
