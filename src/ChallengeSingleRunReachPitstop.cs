/*
 * Completes when a ReachedPitstopNumber message reports a number at or above pitstop. With
 * noDamageAllowed, any LemmyDamage since the latest LemmySpawned blocks completion, and each spawn
 * clears that flag again.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;


using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

public class ChallengeSingleRunReachPitstop : BaseChallenge
{
    public bool noDamageAllowed = false;
    private bool didTakeDamage = false;
    public int pitstop = 1;

    private void Start()
    {
        MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
        MessageSystem.Register<LemmyDamage>(LemmyDamaged, gameObject);
        MessageSystem.Register<ReachedPitstopNumber>(OnReachedPitstopNumber, gameObject);
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
        MessageSystem.UnRegister<LemmyDamage>(LemmyDamaged);
        MessageSystem.UnRegister<ReachedPitstopNumber>(OnReachedPitstopNumber);
    }

    void LemmySpawned(LemmySpawned message)
    {
        didTakeDamage = false;
    }
    void LemmyDamaged(LemmyDamage message)
    {
        didTakeDamage = true;
    }

    void OnReachedPitstopNumber(ReachedPitstopNumber message)
    {
        // Damage is recorded even when noDamageAllowed is off but only matters here; a blocked
        // message is ignored, and a later qualifying message after a clean spawn can still
        // complete.
        if (noDamageAllowed && didTakeDamage == true)
        {
            return;
        }
        
        if (message.Number >= pitstop)
        {
            ChallengeCompleted();
        }
    }
}
