/*
 * Runs a bomb power as a chain of state-machine states. Activation slows time and waits one frame.
 * An expanding phase then grows two spheres and a ripple along a curve, and when it ends it
 * gathers every bullet within the clear range and every enemy within the kill range. A damage loop
 * explodes one gathered target per pass, nearest first, and can heal Lemmy each time. A round-off
 * state then restores time, reports the power-bomb kill count and returns to idle, while
 * BatchUpdate runs the cooldown timer.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.ItemMessages;
using ElvaRen.Tentacles2Touch;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LemmyPowerBomb : FSMMonoBehaviour, ILemmyPower
{
    private FSMState idle;

    private FSMState setTimescaleWait;

    private FSMState expanding;

    private FSMState dealingDamage;

    private FSMState dealingDamageWait;

    private FSMState dealingDamageRoundOff;

    private AnimationCurve expansionCurve;

    public BombGFXSettings[] gfxSettings;

    public Renderer[] bombMeshRenderers;

    public float expansionDuration;

    public AnimationCurve transparencyCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);

    private PowerBombSettings currentSettings;

    private PowersSettings powersSettings;

    private HealthSettings healthSettings;

    public GameObject sphereRenderer;

    public GameObject sphereRendererB;

    private BombRippleEffect rippleEffect;

    public FabricAudioEventTrigger onActivateAudioEvent;

    /// <summary>
    /// Per-renderer material instances made in Start. ExpandingUpdate fades them through _Alpha,
    /// and OnDestroy destroys them because instanced materials are not freed with their renderers.
    /// </summary>
    private Material[] _materialCopies;

    public ItemTypePowerResource bombResource;

    /// <summary>
    /// Counts enemy deaths with the power-bomb reason while the death listener is registered, from
    /// Activate until the round-off exit.
    /// </summary>
    private int _deathCount;

    /// <summary>
    /// Filled in ExpandingExit, sorted farthest first and drained from the end during the damage
    /// loop; 25 is only the starting capacity.
    /// </summary>
    private readonly List<BombTarget> affectedTargets = new List<BombTarget>(25);

    private float cooldownTime;

    private bool inCooldown;

    /// <summary>
    /// Number of updates seen in setTimescaleWait; SetTimescale zeroes it on entry.
    /// </summary>
    private int wait;

    public event Action onPowerCooldown;

    public event Action onPowerActivated;

    public float KillRange
    {
        get
        {
            return currentSettings.killRange;
        }
    }

    public float ClearRange
    {
        get
        {
            return currentSettings.clearRange;
        }
    }

    public float MaxRange
    {
        get
        {
            return Math.Max(KillRange, ClearRange);
        }
    }

    public bool IsReady
    {
        get
        {
            // Ready only when the bomb is idle, out of cooldown and the vault holds at least one
            // bomb resource; one must be held even when an ammo-conservation roll later skips the
            // spend.
            return !IsActive && !InCooldown && IdentityHandler.Vault.Count(bombResource.BrainCloudKey) > 0;
        }
    }

    public bool IsActive { get; private set; }

    public bool InCooldown
    {
        get
        {
            return inCooldown;
        }

        // Only a change to true raises onPowerCooldown. Reset writes the backing field directly,
        // so clearing cooldown there raises nothing.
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

    public LemmyPowerBomb()
    {
        InCooldown = false;
        IsActive = false;
    }

    private void Awake()
    {
        currentSettings = ElvaRen.Tentacles2Touch.EffectSetting<PowerBombSettings, BombEffect>.Get();
        powersSettings = ElvaRen.Tentacles2Touch.EffectSetting<PowersSettings, PowersEffect>.Get();
        healthSettings = ElvaRen.Tentacles2Touch.EffectSetting<HealthSettings, HealthEffect>.Get();
    }

    private void Start()
    {
        idle = AddStateToList("idle", null);
        // setTimescaleWait runs SetTimescale on entry and WaitOneFrame on each update; the
        // nextState and stateDuration links below chain the remaining states.
        setTimescaleWait = AddStateToList("setTimescaleWait", WaitOneFrame, SetTimescale);
        expanding = AddStateToList("expanding", ExpandingUpdate, ExpandingEnter, ExpandingExit);
        dealingDamage = AddStateToList("dealingDamage", null, DealingDamageEnter);
        dealingDamageWait = AddStateToList("dealingDamageWait", null);
        dealingDamageRoundOff = AddStateToList("dealingDamageRoundOff", null, DealingDamageRoundoffEnter, DealingDamageRoundoffExit);

        setTimescaleWait.nextState = expanding;
        // Expansion time is scaled by the same 0.05 factor as the time-scale multiplier set in
        // SetTimescale; an expansionDuration of 2 gives a state duration of 0.1.
        expanding.stateDuration = expansionDuration * 0.05f;
        expanding.nextState = dealingDamage;
        // dealingDamage and dealingDamageWait hand off to each other, so DealingDamageEnter runs
        // once per pass until it jumps to round-off itself.
        dealingDamage.stateDuration = 0.005f;
        dealingDamage.nextState = dealingDamageWait;
        dealingDamageWait.stateDuration = 0f;
        dealingDamageWait.nextState = dealingDamage;
        // Round-off lingers 0.1 before its exit reports the results and the machine returns to
        // idle.
        dealingDamageRoundOff.stateDuration = 0.1f;
        dealingDamageRoundOff.nextState = idle;

        sphereRenderer.SetActive(false);
        sphereRendererB.SetActive(false);
        ChangeState(idle);
        List<Material> list = new List<Material>(0);
        for (int i = 0; i < bombMeshRenderers.Length; i++)
        {
            // Reading material makes a per-renderer instance. Assigning it back and then reading
            // sharedMaterial yields that same instance, so alpha changes stay on these renderers.
            bombMeshRenderers[i].material = bombMeshRenderers[i].material;
            list.Add(bombMeshRenderers[i].sharedMaterial);
        }

        _materialCopies = list.ToArray();
    }

    public void Reset()
    {
       inCooldown = false;
       ForceInactive = false;
    }

    public void ForceEndCooldown()
    {
        // Infinity exceeds any Cooldown, so the next BatchUpdate that advances the timer clears
        // InCooldown; nothing changes while ForceInactive holds the timer.
        cooldownTime = float.PositiveInfinity;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        for (int i = 0; i < _materialCopies.Length; i++)
        {
            UnityEngine.Object.Destroy(_materialCopies[i]);
        }
        _materialCopies = null;
    }

    private void SetTimescale()
    {
        // Multiplies the global time scale by 0.05 under the Power_Bomb key until round-off
        // removes it, and starts both spheres at zero size.
        TimeUtils.AddTimeScaleMod("Power_Bomb", 0.05f, TimeScaleMod.ApplyMode.Multiply);
        sphereRenderer.transform.localScale = Vector3.zero;
        sphereRendererB.transform.localScale = Vector3.zero;
        wait = 0;
    }

    private void WaitOneFrame(float deltaTime)
    {
        // The first update only counts and the second moves on, so one frame passes at the slowed
        // scale before expansion.
        if (wait > 0)
        {
            ChangeState(currentState.nextState);
        }
        wait++;
    }

    private float currentKillRadius;

    private float currentBulletRadius;

    private void ExpandingEnter()
    {
        // Takes the first entry whose MaxRange covers the bomb's range, so ascending order yields
        // the smallest fitting tier. For example, with tiers 25 and 50 and a bomb range of 30, the
        // 50 tier is used. If no tier fits, the previous ripple and curve stay.
        for (int i = 0; i < gfxSettings.Length; i++)
        {
            if (gfxSettings[i].MaxRange >= MaxRange)
            {
                if (rippleEffect != null)
                {
                    rippleEffect.gameObject.SetActive(false);
                }
                rippleEffect = gfxSettings[i].RippleEffect;
                rippleEffect.gameObject.SetActive(true);
                expansionCurve = gfxSettings[i].ExpansionCurve;
                break;
            }
        }
        // Clears leftovers so that collection in ExpandingExit starts from an empty list.
        affectedTargets.Clear();
        BombRippleEffect.SetRippleEnabled(true);
        sphereRenderer.SetActive(true);
        sphereRendererB.SetActive(true);
    }

    private void ExpandingUpdate(float deltaTime)
    {
        // Both radii follow one curve over the state's progress, each scaled to its own range; the
        // sphere scale is twice the radius, i.e. the diameter.
        currentKillRadius = expansionCurve.Evaluate(stateFraction) * KillRange;
        currentBulletRadius = expansionCurve.Evaluate(stateFraction) * ClearRange;
        sphereRenderer.transform.localScale = Vector3.one * currentKillRadius * 2f;
        sphereRendererB.transform.localScale = Vector3.one * currentBulletRadius * 2f;
        if (rippleEffect != null)
        {
            rippleEffect.SetRadius(Math.Max(currentKillRadius, currentBulletRadius));
        }
        // The mesh fade follows transparencyCurve over the same progress and is written to every
        // material copy.
        float val = transparencyCurve.Evaluate(stateFraction);
        for (int i = 0; i < _materialCopies.Length; i++)
        {
            _materialCopies[i].SetFloat("_Alpha", val);
        }
    }

    private void ExpandingExit()
    {
        List<BaseBullet> activeBullets = BaseBullet.ActiveBullets;
        Vector3 position = Lemmy.Instance.transform.position;
        for (int i = 0; i < activeBullets.Count; i++)
        {
            BaseBullet baseBullet = activeBullets[i];
            // Squared distances avoid square roots; they are compared with squared ranges and kept
            // only for sorting.
            float sqrMagnitude = (position - baseBullet.transform.position).sqrMagnitude;
            if (sqrMagnitude <= ClearRange.Squared())
            {
                affectedTargets.Add(new BombTarget(baseBullet, sqrMagnitude));
            }
        }
        List<BaseEnemy> activeEnemies = BaseEnemy.ActiveEnemies;
        for (int i = 0; i < activeEnemies.Count; i++)
        {
            BaseEnemy baseEnemy = activeEnemies[i];
            float sqrMagnitude = (position - baseEnemy.transform.position).sqrMagnitude;
            if (sqrMagnitude <= KillRange.Squared())
            {
                affectedTargets.Add(new BombTarget(baseEnemy, sqrMagnitude));
            }
        }
        // Sorts farthest first so the nearest target sits at the end, where DealingDamageEnter
        // removes from. Squared distances 4, 100 and 25 sort to 100, 25, 4, so the target at 4
        // explodes first.
        affectedTargets.Sort(CompareBombTargets);
        sphereRenderer.SetActive(false);
        sphereRendererB.SetActive(false);
        if (rippleEffect != null)
        {
            rippleEffect.enabled = true;
        }

        // Coin collection uses the wider of the two ranges.
        if (currentSettings.collectCoins)
        {
            MessageSystem.Send(new CollectCoinsInRange(Mathf.Max(KillRange, ClearRange)));
        }
    }

    private void DealingDamageEnter()
    {
        // Runs on every pass of the damage loop and explodes at most one target per pass.
        if (affectedTargets.Count == 0)
        {
            ChangeState(dealingDamageRoundOff);
        }
        else
        {
            // Targets destroyed since collection read as null through the engine's object and are
            // dropped from the end; the loop checks the count first, so an all-null list empties and
            // goes to round-off.
            while (affectedTargets.Count > 0 && (affectedTargets.Last().Target as UnityEngine.Object) == null)
            {
                affectedTargets.RemoveLast();
            }
            if (affectedTargets.Count == 0)
            {
                ChangeState(dealingDamageRoundOff);
            }
            else
            {
                BombTarget bombTarget = affectedTargets.RemoveLast();
                bombTarget.Target.Explode();
                if (currentSettings.collectHealth)
                {
                    // The heal amount comes from a table indexed by Lemmy's health truncated to an
                    // int and clamped to the last entry. With health 7 and five entries, index 4
                    // is used, then the amount is scaled by HealingFromEyesBonus. It applies for
                    // each exploded target, bullets included.
                    float healthFromEyes = TweakableData.Instance.healthFromEyes[Mathf.Min((int)Lemmy.Instance.healthLogic.Health, TweakableData.Instance.healthFromEyes.Length - 1)];
	                healthFromEyes *= healthSettings.HealingFromEyesBonus;
                    Lemmy.Instance.healthLogic.Heal(healthFromEyes);
                }
            }
        }
    }

    private void OnEnemyDeath(ElvaRen.Messages.Tentacles2Touch.EnemyMessages.EnemyDeath message)
    {
        // Only deaths marked with the powerBomb reason are counted.
        if (message.Enemy.DeathReason == BaseEnemy.EnemyDeathReason.powerBomb)
        {
            _deathCount++;
        }
    }

    private void DealingDamageRoundoffEnter()
    {
        // Removes the bomb's slow-down as round-off starts.
        TimeUtils.RemoveTimeScaleMod("Power_Bomb");
    }

    private void DealingDamageRoundoffExit()
    {
        // Stops counting before reporting; the _deathCount total goes out with BombRoundoff after
        // the camera shake.
        ElvaRen.Framework.MessageSystem.UnRegister<ElvaRen.Messages.Tentacles2Touch.EnemyMessages.EnemyDeath>(OnEnemyDeath);
        affectedTargets.Clear();
        MainCamera.Instance.ShakeCamera();
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.PowerMessages.BombRoundoff(_deathCount));
    }

    public void ForceCooldown()
    {
        // Restarts the timer from zero even if a cooldown is already running.
        InCooldown = true;
        cooldownTime = 0f;
    }

    public void Activate()
    {
        // Cooldown starts at activation and runs while the bomb plays out. The counter and the
        // listener are set up before the state change, so kills during the bomb are counted.
        cooldownTime = 0f;
        InCooldown = true;
        _deathCount = 0;
        ElvaRen.Framework.MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.EnemyMessages.EnemyDeath>(OnEnemyDeath, this);
        ChangeState(setTimescaleWait);
        onActivateAudioEvent.PostEvent();
        if (onPowerActivated != null)
        {
            onPowerActivated();
        }
    }

    public void Deactivate()
    {

    }

    public override void BatchUpdate()
    {
        base.BatchUpdate();
        // The timer pauses while ForceInactive is set; LemmyPowers sets it while the shield or the
        // claw is up.
        if (InCooldown && !ForceInactive)
        {
            cooldownTime += Time.deltaTime;
            if (cooldownTime > Cooldown)
            {
                InCooldown = false;
            }
        }
    }

    public float GetDurationFraction()
    {
        return float.NaN;
    }

    public float GetCooldownFraction()
    {
        // Rises from 0 past 1 during cooldown; after ForceEndCooldown it is infinite until the
        // next activation or forced cooldown.
        return cooldownTime / Cooldown;
    }

    public float Cooldown
    {
        get
        {
            // Cooldown reduction is subtracted and the result floored at 0.1, which keeps the
            // fraction's divisor positive; 30 minus 35 gives 0.1.
            float val = currentSettings.cooldownDuration - powersSettings.cooldownReduction;
            val = Mathf.Clamp(val, 0.1f, float.MaxValue);
            return val;
        }
    }

    private int CompareBombTargets(BombTarget a, BombTarget b)
    {
        // Arguments are swapped so the sort runs by descending distance.
        return b.Distance.CompareTo(a.Distance);
    }

    private struct BombTarget
    {
        /// <summary>
        /// Squared distance from Lemmy, taken at collection time.
        /// </summary>
        public readonly float Distance;
        public readonly IBombTarget Target;

        public BombTarget(IBombTarget target, float distance)
        {
            Target = target;
            Distance = distance;
        }
    }
}
