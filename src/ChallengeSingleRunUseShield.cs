/*
 * Completes on the first ShieldActivated message received between Start and destruction, with no
 * count or other condition.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class ChallengeSingleRunUseShield : BaseChallenge {

	void Start()
	{
	    MessageSystem.Register<ShieldActivated>(LemmyPowerShield, gameObject);
	}
	void OnDestroy()
	{
	    MessageSystem.UnRegister<ShieldActivated>(LemmyPowerShield);
	}
	void LemmyPowerShield(ShieldActivated message)
	{
	    ChallengeCompleted();
	}
}
