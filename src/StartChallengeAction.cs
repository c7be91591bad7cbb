/*
 * On activation, asks the handler to start or reuse the challenge with the configured ID, then
 * hands the result to ChallengeCompletedFlow.
 */
using ElvaRen.Framework;
using UnityEngine;

public class StartChallengeAction : BaseAction
{
    public BaseChallenge challenge;

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        var activeChallenge = MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.StartOrGetChallenge(challenge.challengeID);
        // Null means the ID is already completed or unknown, so no flow is created.
        if (activeChallenge != null)
        {
            ChallengeCompletedFlow.Create(null, activeChallenge);
        }
    }
}
