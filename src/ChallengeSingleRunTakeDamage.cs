/*
 * Counts LemmyDamage messages and completes once the count reaches maxProgress. A LemmyDeath
 * message resets the count to zero, so all the hits must come between deaths.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;

public class ChallengeSingleRunTakeDamage : BaseChallenge
{
    private void Start()
    {
        MessageSystem.Register<LemmyDeath>(LemmyDeath, gameObject);
        MessageSystem.Register<LemmyDamage>(LemmyDamaged, gameObject);
    }

    private void OnDestroy()
    {
        MessageSystem.UnRegister<LemmyDeath>(LemmyDeath);
        MessageSystem.UnRegister<LemmyDamage>(LemmyDamaged);
    }

    void LemmyDeath(LemmyDeath message)
    {
        currentProgress = 0;
    }

    void LemmyDamaged(LemmyDamage message)
    {
        currentProgress++;
        if (currentProgress >= maxProgress)
        {
            ChallengeCompleted();
        }
    }
}
