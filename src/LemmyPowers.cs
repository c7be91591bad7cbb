/*
 * Owns the three Lemmy powers. Start instantiates the bomb, shield and auto-claw under this
 * object, publishes the static Instance and subscribes to pit-stop approach and spawn messages.
 * The static Use methods check each power's readiness and tutorial flag, then spend one unit from
 * the vault unless an ammo-conservation roll passes, and activate the power. Activating one power
 * forces the other two into cooldown. The shield and the claw also pause those cooldowns with
 * ForceInactive until they enter cooldown themselves, which a coroutine watches for.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Tentacles2Touch.Gameplay;
using System;
using System.Collections;
using UnityEngine;

public class LemmyPowers : MonoBehaviour
{
    [SerializeField]
    private LemmyPowerShield shieldPrefab;

    public LemmyPowerShield shield;

    [SerializeField]
    private LemmyPowerBomb bombPrefab;

    public LemmyPowerBomb bomb;

    [SerializeField]
    private LemmyPowerAutoClaw autoClawPrefab;

    public LemmyPowerAutoClaw autoClaw;

    private PowersSettings powersSettings;

    /// <summary>
    /// Set in Start; the static Use methods read it, so Start must have run first.
    /// </summary>
    public static LemmyPowers Instance = null;

    private void Start()
    {
        Instance = this;
        bomb = Instantiate(bombPrefab) as LemmyPowerBomb;
        bomb.transform.parent = transform;
        bomb.name = "Power_Bomb";
        bomb.transform.localPosition = Vector3.zero;
        bomb.transform.localRotation = Quaternion.identity;
        shield = Instantiate(shieldPrefab) as LemmyPowerShield;
        shield.transform.parent = transform;
        shield.name = "Power_Shield";
        shield.transform.localPosition = Vector3.zero;
        shield.transform.localRotation = Quaternion.identity;
        autoClaw = Instantiate(autoClawPrefab) as LemmyPowerAutoClaw;
        autoClaw.transform.parent = transform;
        autoClaw.name = "Power_AutoClaw";
        autoClaw.transform.localPosition = Vector3.zero;
        autoClaw.transform.localRotation = Quaternion.identity;
        powersSettings = MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.GetSettings<PowersSettings>();
        // Pit-stop approach deactivates all three powers, and each Lemmy spawn resets their
        // cooldown and force-inactive flags.
        MessageSystem.Register<StartPitStopApproach>(OnApproachPitstop);
        MessageSystem.Register<LemmySpawned>(OnLemmySpawned);
    }

    private void OnApproachPitstop(StartPitStopApproach message)
    {
        bomb.Deactivate();
        shield.Deactivate();
        autoClaw.Deactivate();
    }

    public void EndAllCooldowns()
    {
        bomb.ForceEndCooldown();
        shield.ForceEndCooldown();
        autoClaw.ForceEndCooldown();
    }

    /// <summary>
    /// The bomb leaves ForceInactive unset, so the other cooldowns count from the bomb's
    /// activation.
    /// </summary>
    public void ActivateBomb()
    {
        bomb.Activate();
        shield.ForceCooldown();
        autoClaw.ForceCooldown();
        MessageSystem.Send(new BombActivated());
        MessageSystem.Send(new ConsumedMicroGood(ItemLibrary.Instance.bombResource.SentientID));
    }

    public void ActivateShield()
    {
        shield.Activate();
        // ForceInactive pauses the other timers while the shield is up. WaitForShield lifts it
        // once the shield enters cooldown, and because ForceCooldown zeroed those timers, their
        // cooldown effectively starts when the shield ends.
        bomb.ForceInactive = true;
        autoClaw.ForceInactive = true;
        bomb.ForceCooldown();
        autoClaw.ForceCooldown();
        StartCoroutine(WaitForShield());
        MessageSystem.Send(new ShieldActivated());
        MessageSystem.Send(new ConsumedMicroGood(ItemLibrary.Instance.shieldResource.SentientID));
    }

    public void ActivateBezerk()
    {
        autoClaw.Activate();
        shield.ForceInactive = true;
        bomb.ForceInactive = true;
        shield.ForceCooldown();
        bomb.ForceCooldown();
        StartCoroutine(WaitForClaw());
        MessageSystem.Send(new BezerkActivated());
        MessageSystem.Send(new ConsumedMicroGood(ItemLibrary.Instance.bezerkResource.SentientID));
    }

    private IEnumerator WaitForShield()
    {
        // Polls once per frame; InCooldown turns true when the shield is deactivated or its filter
        // reports destroyed.
        while (!shield.InCooldown)
        {
            yield return null;
        }
        autoClaw.ForceInactive = false;
        bomb.ForceInactive = false;
    }

    private IEnumerator WaitForClaw()
    {
        while (!autoClaw.InCooldown)
        {
            yield return null;
        }
        shield.ForceInactive = false;
        bomb.ForceInactive = false;
    }

    public static bool UseBomb()
    {
        if (Instance.bomb.IsReady && MonoSingleton<SessionHandler>.Instance.SaveGame.BombTutorialShown)
        {
            // A passing conservation roll skips the vault spend through short-circuiting;
            // otherwise ConsumeIfAvailable must take one unit for activation.
            if (WillConserveAmmo() || IdentityHandler.Vault.ConsumeIfAvailable(ItemLibrary.Instance.bombResource.BrainCloudKey, 1))
            {
                Instance.ActivateBomb();
                return true;
            }
        }
        return false;
    }

    public static bool UseShield()
    {
        if (Instance.shield.IsReady && MonoSingleton<SessionHandler>.Instance.SaveGame.ShieldTutorialShown)
        {
            if (WillConserveAmmo() || IdentityHandler.Vault.ConsumeIfAvailable(ItemLibrary.Instance.shieldResource.BrainCloudKey, 1))
            {
                Instance.ActivateShield();
                return true;
            }
        }
        return false;
    }

    public static bool UseBezerk()
    {
        if (Instance.autoClaw.IsReady && MonoSingleton<SessionHandler>.Instance.SaveGame.BezerkTutorialShown)
        {
            if (WillConserveAmmo() || IdentityHandler.Vault.ConsumeIfAvailable(ItemLibrary.Instance.bezerkResource.BrainCloudKey, 1))
            {
                Instance.ActivateBezerk();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches the key against each power's resource key, and the result of the Use call is
    /// discarded.
    /// </summary>
    public static void UsePower(string itemKey)
    {
        if (ItemLibrary.Instance.bombResource.BrainCloudKey == itemKey)
        {
            UseBomb();
        }
        if (ItemLibrary.Instance.shieldResource.BrainCloudKey == itemKey)
        {
            UseShield();
        }
        if (ItemLibrary.Instance.bezerkResource.BrainCloudKey == itemKey)
        {
            UseBezerk();
        }
    }

    private static bool WillConserveAmmo()
    {
        // The roll lies between 0.001 and 1, so a chance of 0 never conserves; with a chance of
        // 0.25, about a quarter of uses spend nothing.
        return (Instance.powersSettings.ammoConservationChance > UnityEngine.Random.Range(0.001f, 1f));
    }

    private void OnLemmySpawned(LemmySpawned message)
    {
        shield.Reset();
        bomb.Reset();
        autoClaw.Reset();
    }
}
