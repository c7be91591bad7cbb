/*
 * Runs a timed berserk power that fires pooled claws at creatures in range. Start builds eight
 * hidden claws on Lemmy's claw root, and Activate turns some on; while active, Update fires at
 * most one claw per rip interval and ends the power on duration or attack limit. The IsActive
 * setter runs OnActivate and OnDeactivate only on a real change, and OnDeactivate starts the
 * cooldown that Update then counts down.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class LemmyPowerAutoClaw : MonoBehaviour, ILemmyPower
{
    int initialRipCount = 1;
    /// <summary>
    /// -1 means no attack limit; any other value ends the power once that many attacks were
    /// attempted.
    /// </summary>
    int attackCount = -1;

    public LemmyTentacleLogic tentacleLogic;
    private List<Claw> claws = new List<Claw>();
    public Claw clawPrefab;

    public GameObject gfx;
    private ParticleSystem[] gfxEmitters;

    public ItemTypePowerResource bezerkResource;

    private BezerkSettings settings;

    private PowersSettings powersSettings;

    public event System.Action onPowerActivated;
    public event System.Action onPowerCooldown;

    int attacksAttempted = 0;

    private float timeSinceRip = 0;
    private float timeSinceActivation = 0;

    public float range
    {
        get { return settings.range; }
    }

    /// <summary>
    /// Seconds between rips, e.g. 4 rips per second gives 0.25.
    /// </summary>
    public float ripInterval { get { return 1.0f / settings.ripsPerSecond; } }

    public float RipsPerSecond { get { return settings.ripsPerSecond; } }

    public float Duration { get { return settings.duration; } }
    
    public bool IsReady { get { return !IsActive && !InCooldown && IdentityHandler.Vault.Count(bezerkResource.BrainCloudKey) > 0; } }

    private bool isActive = false;
    public bool IsActive
    {
        get { return isActive; }
        // OnActivate and OnDeactivate run before the flag is stored, so inside them IsActive still
        // reports the old value.
        private set
        {
            if (value && !isActive)
            {
                OnActivate();
                isActive = value;
            }
            if (!value && isActive)
            {
                OnDeactivate();
                isActive = value;
            }
        }
    }

    private float cooldownTime = 0;
    private bool inCooldown = false;
    public bool InCooldown
    {
        get { return inCooldown; }
        // Raises onPowerCooldown each time true is assigned, even if already cooling.
        private set
        {
            inCooldown = value;
            if (value && onPowerCooldown != null)
            {
                onPowerCooldown();
            }
        }
    }

    /// <summary>
    /// Writes the field directly, so no cooldown event fires and cooldownTime is left as is.
    /// </summary>
    public void Reset()
    {
        inCooldown = false;
        ForceInactive = false;
    }

    public bool ForceInactive { get; set; }

    void Awake()
    {
        settings = EffectSetting<BezerkSettings, BezerkEffect>.Get();
        powersSettings = EffectSetting<PowersSettings, PowersEffect>.Get();

    }

    void Start()
    {
        LemmyTentacleLogic logic = Lemmy.Instance.GetComponent<LemmyTentacleLogic>();
        for (int i = 0; i < 8; i++)
        {
            // Each claw's rotation comes from the two curves evaluated at its index, and claw i is
            // bound to tentacle i + 1, so the tentacle list needs at least nine entries.
            Claw claw = Claw.Create(clawPrefab, logic.clawRoot.transform, logic,
                Quaternion.Euler(new Vector3(clawRigEulerXCurve.Evaluate(i), clawRigEulerYCurve.Evaluate(i), 0)), logic.combinedClawTentacles.Tentacles[i + 1]);

            claws.Add(claw);
            claw.gameObject.SetActive(false);
        }

        gfxEmitters = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < gfxEmitters.Length; i++)
        {
            ParticleSystem emitter = gfxEmitters[i];
            emitter.enableEmission = false;
        }

        // A no-op here, since IsActive starts false.
        Deactivate();
    }

    void Update()
    {
        if (!IsActive)
        {
            for (int i = 0; i < claws.Count; i++)
            {
                if (claws[i].gameObject.activeSelf && claws[i].isAvailable)
                {
                    claws[i].HideInBody();
                }
            }
        }
        // While ForceInactive is set, the cooldown timer does not advance.
        if (InCooldown && !ForceInactive)
        {
            cooldownTime += Time.deltaTime;
            if (cooldownTime > Cooldown)
            {
                InCooldown = false;
            }
            return;
        }

        if (!IsActive)
        {
            return;
        }

        timeSinceRip += Time.deltaTime;
        timeSinceActivation += Time.deltaTime;

        // The rip timer resets only when a target was found with a free claw, so after a dry spell
        // the next target is hit at once; attacksAttempted counts these even when the shot fails.
        if (timeSinceRip >= ripInterval && GetBestEye())
        {
            attacksAttempted++;
            timeSinceRip = 0;
        }

        if (attackCount != -1 && attacksAttempted >= attackCount)
        {
            Deactivate();
        }

        if (timeSinceActivation >= Duration)
        {
            Deactivate();
        }
    }

    public void ForceCooldown()
    {
        InCooldown = true;
        cooldownTime = 0;
    }

    public void ForceEndCooldown()
    {
        // Makes the next Update end the cooldown, unless ForceInactive holds it.
        cooldownTime = float.PositiveInfinity;
    }

    /// <summary>
    /// Returns a target only when a claw was free to shoot at it; the target is marked as already
    /// targeted only when the shot succeeds.
    /// </summary>
    InputTarget GetBestEye()
    {
        InputTarget target = InputTarget.GetBestTargetInSphere(transform.position, range, InputTarget.TargetType.Creature, TweakableData.allWalls);
        if (target != null)
        {
            Claw claw = GetAvailableClaw();
            if (claw != null)
            {
                claw.OverridePullbackDuration(0.65f);
                bool success = claw.ShootForTarget(target, 0.22f);
                if (success) {
                    target.allreadyTargeted = true;
                }

                return target;
            }
        }
        return null;
    }

    public Claw GetAvailableClaw()
    {
        for (int i = 0; i < claws.Count; i++)
        {
            if (claws[i].isAvailable)
            {
                return claws[i];
            }
        }
        return null;
    }
    
    public void Activate()
    {
        for (int i = 0; i < gfxEmitters.Length; i++)
        {
            ParticleSystem emitter = gfxEmitters[i];
            emitter.enableEmission = true;
        }
        
        // Enables one claw per whole or partial rip per second, e.g. 3.5 enables claws 0 to 3.
        for (int i = 0; i < RipsPerSecond; i++)
        {
            claws[i].gameObject.SetActive(true);
            claws[i].Reappear();
        }
        // Triggers OnActivate, whose initial rip happens before attacksAttempted is cleared below,
        // so it isn't counted.
        IsActive = true;

        onActivateAudioEvent.PostEvent();

        attacksAttempted = 0;
        if (onPowerActivated != null)
        {
            onPowerActivated();
        }
    }

    public void Deactivate()
    {
        if (!IsActive) return;
        IsActive = false;
        for (int i = 0; i < gfxEmitters.Length; i++)
        {
            ParticleSystem emitter = gfxEmitters[i];
            emitter.enableEmission = false;
        }
        
        // Keeps the best attack count across activations in the saved stats.
        MonoSingleton<SessionHandler>.Instance.SaveGame.PlayerStats.MostEyesRippedInBezerk = Math.Max(attacksAttempted, MonoSingleton<SessionHandler>.Instance.SaveGame.PlayerStats.MostEyesRippedInBezerk);

        onDeactiateAudioEvent.PostEvent();
    }

    void OnActivate()
    {
        timeSinceActivation = 0;
        timeSinceRip = 0;
        for (int i = 0; i < initialRipCount; i++)
        {
            GetBestEye();
        }
        if (settings.ghostClaw) {
            MessageSystem.Send(new BezerkActivated());
            GhostClawEnabled();
        }
    }

    void OnDeactivate()
    {
        MessageSystem.Send(new BezerkDeactivated());
        cooldownTime = 0;
        InCooldown = true;
        GhostClawDisabled();
    }

    void GhostClawEnabled()
    {
        for (int i = 0; i < claws.Count; i++)
        {
            claws[i].GhostClaw = true;
        }
    }

    void GhostClawDisabled()
    {
        for (int i = 0; i < claws.Count; i++)
        {
            claws[i].GhostClaw = false;
        }
    }

    /// <summary>
    /// Elapsed share of the active time, e.g. 2 s into an 8 s duration gives 0.25.
    /// </summary>
    public float GetDurationFraction()
    {
        return (timeSinceActivation / Duration);
    }

    public float GetCooldownFraction()
    {
        return cooldownTime / Cooldown;
    }

    public float Cooldown
    {
        get
        {
            float cooldown = settings.cooldownDuration - powersSettings.cooldownReduction;
            // Never below 0.1 s: a 5 s cooldown with 1.5 reduction gives 3.5, while 1 with 2
            // reduction clamps to 0.1.
            cooldown = Mathf.Clamp(cooldown, 0.1f, float.MaxValue);

            return cooldown;
        }
    }

    public FabricAudioEventTrigger onActivateAudioEvent;
    public FabricAudioEventTrigger onDeactiateAudioEvent;

    public AnimationCurve clawRigEulerYCurve;
    public AnimationCurve clawRigEulerXCurve;
}
