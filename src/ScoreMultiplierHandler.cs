/*
 * Keeps a multiplier amount in the game session and turns it into a tier-based score multiplier.
 * The amount grows on IncreaseMultiplier messages and decays each frame once a safe period has run
 * out. Damage and level preload drop it to a floor, and tutorials and pit stops pause the decay.
 * GetTierIntervalInfo packs the tier that holds the amount into a Vector3, and it has to be called
 * again after every change to the amount. Writing the lowercase currentMuliplierAmount also posts
 * the cooldown fraction to audio; the capitalized property only writes the session.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;

public class ScoreMultiplierHandler : MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>
{
    public struct Creator : SingletonCreator
    {
        string SingletonCreator.ResourcePath { get { return "Core/RSC_ScoreMultiplierHandler"; } }
    }

    private ScoreSettings settings;
    public FabricAudioEventTrigger OnMultiplierIncreaseAudio;
    public FabricAudioEventTrigger MultiplierFractionRtp;
    float baseMultiplier = 1.0f;

    public float[] MultiplierTiers
    {
        get { return TweakableData.Instance.MultiplierTiers; }
    }

    public float DegenerationPerSecond
    {
        get { return TweakableData.Instance.DegenerationPerSecond; }
    }

    public float SafeTimeAfterIncrease
    {
        get { return TweakableData.Instance.SafeTimeAfterIncrease; }
    }

    float safeTimeLeft;

    /// <summary>
    /// The vector holds x as the start of the current tier, y as its width and z as its index; z
    /// can go past the array length.
    /// </summary>
    public Vector3 currentTierInterval;

    protected override void Awake()
    {
        base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);

        settings = ItemEffectManager.Instance.GetSettings<ScoreSettings>();
        MessageSystem.Register<LevelPreloadDone>(LevelPreloadDone, gameObject);
        MessageSystem.Register<IncreaseMultiplier>(IncreaseMultiplier, gameObject);
        MessageSystem.Register<LemmyDamage>(OnLemmyDamage, gameObject);
        MessageSystem.Register<EnterPitStop>(OnEnterPitstop, gameObject);
        MessageSystem.Register<ExitPitStop>(OnExitPitstop, gameObject);
		MessageSystem.Register<ExitFirstPitStop>(OnExitFirstPitstop, gameObject);
        MessageSystem.Register<StartTutorial>(OnStartTutorial, gameObject);
        MessageSystem.Register<EndTutorial>(OnEndTutorial, gameObject);
        MessageSystem.Register<ResetSprintFlow>(OnResetSprintFlow, gameObject);

        currentTierInterval = GetTierIntervalInfo();
    }

    void OnResetSprintFlow(ResetSprintFlow message)
    {
        // The capitalized property is used here, so no audio RTP is posted on this reset.
        CurrentMuliplierAmount = 0;
        IsPaused = false;
        currentTierInterval = GetTierIntervalInfo();
    }

    protected override void OnDestroy()
    {
		MessageSystem.UnRegister<LevelPreloadDone>(LevelPreloadDone);
        MessageSystem.UnRegister<IncreaseMultiplier>(IncreaseMultiplier);
		MessageSystem.UnRegister<LemmyDamage>(OnLemmyDamage);
    }

    public float scoreMultiplier
    {
        get
        {
            // For example, a base of 1 in the tier with index 2 gives a multiplier of 3.
            return baseMultiplier + currentTierInterval.z;
        }
    }

    public float CurrentMuliplierAmount
    {
        get
        {
            return SessionHandler.GameSession.MultiplierAmount;
        }
        set
        {
            SessionHandler.GameSession.MultiplierAmount = value;
        }
    }

    public float currentMuliplierAmount
    {
        get
        {
            return CurrentMuliplierAmount;
        }
        set
        {
            CurrentMuliplierAmount = value;
            MultiplierFractionRtp.PostRTP(cooldownFraction, gameObject);
        }
    }

    public float currentTierAmount
    {
        get
        {
            return currentMuliplierAmount - currentTierInterval.x;
        }
    }

    public float cooldownFraction
    {
        // This gives the fraction of the tier still left, from 1 at the tier's start down to 0 at
        // its end. For example, with a tier start of 10, a width of 20 and an amount of 15, the
        // result is 1 − 5/20 = 0.75.
        get { return 1 - (currentTierAmount / currentTierInterval.y); }
    }

    bool IsPaused { get; set; }

    Vector3 GetTierIntervalInfo()
    {
        float cumulativeTierAmount = 0;
        for (int i = 0; i < MultiplierTiers.Length; i++)
        {
            // With tiers [10, 20, 30], an amount of 25 falls in [10, 30) and yields (10, 20, 1).
            if (currentMuliplierAmount >= cumulativeTierAmount && currentMuliplierAmount < cumulativeTierAmount + MultiplierTiers[i])
            {
                return new Vector3(cumulativeTierAmount, MultiplierTiers[i], i);
            }
            cumulativeTierAmount += MultiplierTiers[i];
        }

        // Past the table, the last tier's width repeats. With [10, 20, 30], an amount of 75 gives
        // (60, 30, 3) and an amount of 95 gives (90, 30, 4).
        float lastTierAmount = MultiplierTiers[MultiplierTiers.Length - 1];
        int sprintIndex = (int)((currentMuliplierAmount - cumulativeTierAmount) / lastTierAmount);
        return new Vector3(cumulativeTierAmount + (sprintIndex * lastTierAmount), lastTierAmount, (float)MultiplierTiers.Length + sprintIndex);
    }

    void LevelPreloadDone(LevelPreloadDone message)
    {
        currentMuliplierAmount = GetMinMultiplierAmount();
        currentTierInterval = GetTierIntervalInfo();
    }

    void OnLemmyDamage(LemmyDamage message)
    {
        // A hit with zero damage leaves the multiplier as it is.
        if (message.Damage.damage == 0)
        {
            return;
        }
        currentMuliplierAmount = GetMinMultiplierAmount();
        currentTierInterval = GetTierIntervalInfo();
    }

    void IncreaseMultiplier(IncreaseMultiplier message)
    {
        currentMuliplierAmount += message.Increase;
        currentTierInterval = GetTierIntervalInfo();
        // Each increase restarts the grace period, and decay is skipped until that period runs
        // out.
        safeTimeLeft = SafeTimeAfterIncrease;

        SaveGame gameData = SessionHandler.Instance.SaveGame;
        if (gameData != null)
        {
            // The cast truncates the multiplier to an int before it is stored as the best value.
            gameData.PlayerStats.HighestMultiplier = (int)Mathf.Max(gameData.PlayerStats.HighestMultiplier, scoreMultiplier);
        }
    }

    public static void SetBaseMultiplier(int baseMultiplier)
    {
        // This static method writes to the singleton instance, and the int it receives becomes the
        // float base.
        Instance.baseMultiplier = baseMultiplier;
    }

    void Update()
    {
        if (IsPaused)
        {
            return;
        }

        if (safeTimeLeft > 0)
        {
            safeTimeLeft -= Time.deltaTime;
            // The early return means decay starts on the frame after the safe time reaches zero.
            return;
        }
        float minMultiplierAmount = GetMinMultiplierAmount();

        // The loss per second is proportional to the current tier's width, so every tier drains in
        // the same time, 1/(DegenerationPerSecond × factor). The clamp keeps the amount from going
        // below the floor.
        currentMuliplierAmount = Mathf.Clamp(
                                currentMuliplierAmount - (Time.deltaTime * DegenerationPerSecond * settings.MultiplierDegenerationFactor * currentTierInterval.y),
                                minMultiplierAmount, float.PositiveInfinity);
        currentTierInterval = GetTierIntervalInfo();
    }

    float GetMinMultiplierAmount()
    {
        float result = 0;
        // The floor is the sum of the first ScoreMultiplierBonus tier widths. With a bonus of 2
        // and tiers [10, 20, 30], the floor is 30, which is the start of the tier with index 2.
        for (int i = 0; i < settings.ScoreMultiplierBonus; i++)
        {
            result += MultiplierTiers[i];
        }
        return result;
    }

    void OnStartTutorial(StartTutorial message)
    {
        IsPaused = true;
    }

    void OnEndTutorial(EndTutorial message)
    {
        IsPaused = false;
    }

    void OnExitPitstop(ExitPitStop signal)
    {
        IsPaused = false;
    }

    void OnEnterPitstop(EnterPitStop signal)
    {
        // Entering a pit stop pauses decay, and either of the two pit stop exit messages resumes
        // it.
        IsPaused = true;
    }

    void OnExitFirstPitstop(ExitFirstPitStop signal)
    {
        IsPaused = false;
    }
}
