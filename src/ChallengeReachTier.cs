/*
 * Completes when a NewTierReached message reports a tier number at or above tier. Because the
 * check is at-or-above, reaching tier 3 also satisfies a tier 2 challenge.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

public class ChallengeReachTier : BaseChallenge
{
    public int tier = 1;

    private void Start()
    {
        MessageSystem.Register<NewTierReached>(OnReachedTier, gameObject);
    }

    private void OnDestroy()
    {
        MessageSystem.UnRegister<NewTierReached>(OnReachedTier);
    }

    private void OnReachedTier(NewTierReached message)
    {
        if (message.Tier.TierNumber >= tier)
        {
            ChallengeCompleted();
        }
    }
}
