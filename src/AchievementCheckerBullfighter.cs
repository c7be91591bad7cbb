/*
 * Tracks whether the player used any power before the fight's enemy died, and awards the
 * achievement on enemy death if none was used. Shield and claw activation and deactivation
 * messages keep two "active" flags current, and every power activation marks HasUsedPower. Eye
 * losses read those flags to decide whether the hit itself came from a power.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

public class AchievementCheckerBullfighter : AchievementChecker {
    private bool _shieldActive = false;
    private bool _clawActive =  false;

    private bool FightHasStarted = false;
    private bool HasUsedPower = false;

    void  Start ()
    {   
        MessageSystem.Register<BombActivated>(BombActivated, this);

        MessageSystem.Register<ShieldActivated>(ShieldActivated, this);
        MessageSystem.Register<BezerkActivated>(ClawActivated, this);

        MessageSystem.Register<ShieldDeactivated>(ShieldDeactivated, this);
        MessageSystem.Register<BezerkDeactivated>(ClawDeactivated, this);
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<BombActivated>(BombActivated);

        MessageSystem.UnRegister<ShieldActivated>(ShieldActivated);
        MessageSystem.UnRegister<BezerkActivated>(ClawActivated);

        MessageSystem.UnRegister<ShieldDeactivated>(ShieldDeactivated);
        MessageSystem.UnRegister<BezerkDeactivated>(ClawDeactivated);
    }

    void OnEnemyDeath(BaseEnemy enemy)
    {
        // The result is whatever HasUsedPower holds at this moment; nothing here resets it
        // afterwards.
        if (!HasUsedPower) {
            AchievementReference.AwardAchievement();    
        }
    }


    void OnEyeContainerEyeLoss(EnemyEyeContainer eyeContainer)
    {
        // An eye lost while claw or shield is active, or lost to bomb damage, counts as power use.
        // Before the first eye loss, a plain hit clears the flag, so powers used before the fight
        // began are forgiven.
        if (_clawActive || _shieldActive || eyeContainer.LastDamageData.damageType == EnemyDamageData.DamageType.PowerBomb) {
            HasUsedPower = true;
        } else if (!FightHasStarted) {
            HasUsedPower = false;
        }
        
        // Once set, the else-if branch can no longer run, so from here on HasUsedPower can only
        // become true.
        FightHasStarted = true;
    }

    void BombActivated(BombActivated message)
    {
        HasUsedPower = true;
    }

    void ShieldActivated(ShieldActivated message)
    {
        _shieldActive = true;
        HasUsedPower = true;
    }

    void ClawActivated(BezerkActivated message)
    {
        _clawActive = true;
        HasUsedPower = true;
    }

    void ShieldDeactivated(ShieldDeactivated message)
    {
        _shieldActive = false;
    }

    void ClawDeactivated(BezerkDeactivated message)
    {
        _clawActive = false;
    }
}
