/*
 * Provides a hit-absorbing shield. Activate builds a SoakFilter from the configured hits and
 * duration, hands it to Lemmy as a damage filter and lights one graphics handler per hit. Each
 * Update advances the cooldown timer and hides handlers beyond the hits left, playing a hit effect
 * and sound for each. It also ends the shield once the filter reports destroyed and can blast eyes
 * off enemies near Lemmy. The same update ramps a global shader distortion in and out and switches
 * the paired shader keywords.
 */
using System;
using System.Collections.Generic;

using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Tentacles2Touch.Gameplay;
using UnityEngine;

public class LemmyPowerShield : MonoBehaviour, ILemmyPower
{
    private SoakFilter damageFilter;

    public GameObject[] gfx;

    public AnimationCurve activationCurve;

    public AnimationCurve deactivationCurve;

    public float distortRange = 50f;

    public float distortIntensity = 5f;

    [SerializeField]
    private ParticleSystem hitGfx;
    [SerializeField]
    private ParticleSystem expireGfx;
    private ParticleSystem expireGfxInstance;
    ShieldGraphicsHandler[] handlers;

    private PowerShieldSettings currentSettings;

    private PowersSettings powersSettings;

    public FabricAudioEventTrigger onActivateAudioEvent;

    public FabricAudioEventTrigger onDeactivateAudioEvent;

    public FabricAudioEventTrigger onShieldHit;

    /// <summary>
    /// Ramp position for the area distortion, moving one unit per second toward 1 while active and
    /// toward 0 otherwise.
    /// </summary>
    private float areaDistortTime;

    public ItemTypePowerResource shieldResource;

    /// <summary>
    /// Keeps the distortion updating after isActive turns false, until the ramp reaches 0.
    /// </summary>
    private bool distortActive;

    private bool isActive;

    private bool inCoolDown;

    private bool inCooldown;

    private float cooldownTime;

    private int ID_AreaDistort;

    private int ID_AreaDistortIntensity;

    public float shieldSpikeDistance = 15f;

    public event Action onPowerActivated;

    public event Action onPowerCooldown;

    public float Duration
    {
        get
        {
            return currentSettings.duration;
        }
    }

    public int Hits
    {
        get
        {
            return (int)currentSettings.hits;
        }
    }

    public int HitsLeft
    {
        get
        {
            // Returns 0 before the first Activate, when no filter exists.
            return (damageFilter != null) ? damageFilter.HitsLeft : 0;
        }
    }

    public bool IsReady
    {
        get
        {
            return !IsActive && !InCooldown && IdentityHandler.Vault.Count(shieldResource.BrainCloudKey) > 0;
        }
    }

    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    public bool InCooldown
    {
        get
        {
            return inCooldown;
        }

        private set
        {
            inCooldown = value;
            if (value && onPowerCooldown != null)
            {
                onPowerCooldown();
            }
        }
    }

    public bool ForceInactive { get; set; }

    private void Awake()
    {
        // Starts every shader in the inactive variant; the code switches the two keywords as a
        // pair.
        Shader.DisableKeyword("LEMMYSHIELD_ACTIVE");
        Shader.EnableKeyword("LEMMYSHIELD_INACTIVE");
        // Property IDs are cached once for the per-frame global writes.
        ID_AreaDistort = Shader.PropertyToID("_AreaDistort");
        ID_AreaDistortIntensity = Shader.PropertyToID("_AreaDistortIntensity");
        currentSettings = ElvaRen.Tentacles2Touch.EffectSetting<PowerShieldSettings, ShieldEffect>.Get();
        powersSettings = ElvaRen.Tentacles2Touch.EffectSetting<PowersSettings, PowersEffect>.Get();
    }

    private void Start()
    {
        handlers = new ShieldGraphicsHandler[gfx.Length];
        for (int i = 0; i < gfx.Length; i++)
        {
            // One handler per gfx object, each driven by the shared activation and deactivation
            // curves.
            handlers[i] = new ShieldGraphicsHandler(gfx[i], activationCurve, deactivationCurve);
        }
        // The expire effect is instanced once under this object at its local origin, so it plays
        // at the shield's position.
        expireGfxInstance = Instantiate(expireGfx) as ParticleSystem;
        expireGfxInstance.transform.parent = transform;
        expireGfxInstance.transform.localPosition = Vector3.zero;
        expireGfxInstance.transform.localScale = Vector3.one;
        expireGfxInstance.transform.localRotation = Quaternion.identity;
    }

    public void Reset()
    {
        inCooldown = false;
        ForceInactive = false;
    }

    public void ForceCooldown()
    {
        InCooldown = true;
        cooldownTime = 0f;
    }

    public void ForceEndCooldown()
    {
        cooldownTime = float.PositiveInfinity;
    }

    public void Activate()
    {
        cooldownTime = 0f;
        // Creates a new filter on every activation.
        damageFilter = new SoakFilter(Hits, Duration);
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.AddLemmyDamageFilter(damageFilter));
        // Handlers are lit by index from 0 up to the hit count, which matches the Update rule that
        // handler i stays on only while i is below HitsLeft.
        for (int i = 0; i < currentSettings.hits; i++)
        {
            handlers[i].Activate();
        }
        onActivateAudioEvent.PostEvent();
        isActive = true;
        if (onPowerActivated != null)
        {
            onPowerActivated();
        }
    }

    public void Deactivate()
    {
        // Repeated calls do nothing; LemmyPowers calls this on pit-stop approach whether or not
        // the shield is up.
        if (isActive)
        {
            isActive = false;
            InCooldown = true;
            onDeactivateAudioEvent.PostEvent();
            // The expire effect plays only when the shield ends with hits still remaining.
            if (damageFilter.HitsLeft > 0)
            {
                expireGfxInstance.Play();
            }
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i].Deactivate();
            }

            MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.PowerMessages.ShieldDeactivated());
        }
    }

    private void Update()
    {
        if (InCooldown && !ForceInactive)
        {
            cooldownTime += Time.deltaTime;
            if (cooldownTime > Cooldown)
            {
                InCooldown = false;
            }
        }
        if (isActive)
        {
            for (int i = 0; i < handlers.Length; i++)
            {
                // Handler i stays on while i is below HitsLeft. With 3 hits, a drop to 1 hides
                // handlers 1 and 2 in the same frame, each with its own hit effect and sound.
                if (handlers[i].Active && i >= damageFilter.HitsLeft)
                {
                    handlers[i].Deactivate();
                    PoolManager.generalPool.Spawn(hitGfx, transform.position, transform.rotation);
                    onShieldHit.PostEvent();
                }
            }
            // Runs the same teardown as Deactivate when the filter reports destroyed.
            if (damageFilter.IsDestroyed)
            {
                isActive = false;
                InCooldown = true;
                onDeactivateAudioEvent.PostEvent();
                if (damageFilter.HitsLeft > 0)
                {
                    expireGfxInstance.Play();
                }
                for (int i = 0; i < handlers.Length; i++)
                {
                    handlers[i].Deactivate();
                }
                MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.PowerMessages.ShieldDeactivated());
            }
            else if (currentSettings.DamageOnContact)
            {
                List<BaseEnemy> activeEnemies = BaseEnemy.ActiveEnemies;
                Vector3 position = Lemmy.Instance.transform.position;
                float sqrRange = shieldSpikeDistance.Squared();
                for (int i = 0; i < activeEnemies.Count; i++)
                {
                    BaseEnemy baseEnemy = activeEnemies[i];
                    float sqrMagnitude = (position - baseEnemy.transform.position).sqrMagnitude;
                    if (sqrMagnitude <= sqrRange)
                    {
                        baseEnemy.ExplodeAllEyes();
                    }
                }
            }
        }
        for (int i = 0; i < handlers.Length; i++)
        { 
            handlers[i].Update();
        }
        // For example, at 0.3 a frame of 0.1 seconds moves the ramp to 0.4 while active or to 0.2
        // once inactive; clamping keeps it within 0 to 1.
        areaDistortTime += (isActive ? 1 : -1) * Time.deltaTime;
        areaDistortTime = Mathf.Clamp01(areaDistortTime);

        if (areaDistortTime > 0)
        {
            distortActive = true;
        }
        if (distortActive)
        {
            // The deactivation curve is read at 1 minus the ramp, so it runs forward as the ramp
            // falls; a ramp of 0.8 reads it at 0.2.
            float t = isActive ? activationCurve.Evaluate(areaDistortTime) : deactivationCurve.Evaluate(1f - areaDistortTime);
            // xyz carry the shield's world position, and w its current radius, distortRange times
            // the curve value.
            Vector4 areaDistort = transform.position;
            areaDistort[3] = distortRange * t;
            // Switches to the inactive keywords only once the shield is off and the radius has
            // shrunk to about zero.
            if (!isActive && areaDistort[3] < 0.001f && areaDistort[3] > -0.0001f)
            {
                Shader.DisableKeyword("LEMMYSHIELD_ACTIVE");
                Shader.EnableKeyword("LEMMYSHIELD_INACTIVE");
            }
            else
            {
                Shader.EnableKeyword("LEMMYSHIELD_ACTIVE");
                Shader.DisableKeyword("LEMMYSHIELD_INACTIVE");
            }
            // w becomes minus the reciprocal of the radius floored at 0.001; a radius of 25 gives
            // -0.04 and a zero radius gives -1000.
            areaDistort[3] = 1.0f / -Mathf.Max(0.001f, areaDistort[3]);
            Shader.SetGlobalVector(ID_AreaDistort, areaDistort);
            Shader.SetGlobalFloat(ID_AreaDistortIntensity, distortIntensity);
            
            // The frame at ramp 0 still writes the globals before distortion updates stop.
            if (areaDistortTime <= 0.0)
            {
                distortActive = false;
            }
        }
    }

    public float GetDurationFraction()
    {
        return damageFilter.DurationFraction;
    }

    public float GetCooldownFraction()
    {
        // Same formula as the bomb: elapsed cooldown over Cooldown, whose divisor is floored at
        // 0.1.
        return cooldownTime / Cooldown;
    }

    public float Cooldown
    {
        get
        {
            float val = currentSettings.cooldownDuration - powersSettings.cooldownReduction;
            val = Mathf.Clamp(val, 0.1f, float.MaxValue);
            return val;
        }
    }
}
