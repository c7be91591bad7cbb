/*
 * Keeps one active challenge alive as a persistent singleton, restores it from the save game and
 * writes it back into the save before each save. Challenges are found by ID in the library or,
 * failing that, built from one of three procedural blueprints whose ID carries an iteration number
 * after an underscore. Registering and unregistering update the active slot and push it to the
 * save. Completion records the ID, clears the slot and keeps the object until the pit stop menu
 * opens. GetNextChallenge picks the easiest uncompleted library entry of a super category and
 * otherwise falls back to the next procedural one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

using ValueType = Fabric.ValueType;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.InGameInfo;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

public class ChallengeHandler : MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>
{
    // --------------------------------- STATIC ---------------------------------

    private const string ProceduralKillEnemyID = "ProceduralKillEnemy";
    private const string ProceduralTakeDamageID = "ProceduralTakeDamage";
    private const string ProceduralReachMultiplierID = "ProceduralReachMultiplier";

    #region Creator

    /// <summary>
    /// Passed as the second type argument of the singleton base; its only member names the resource
    /// path for the handler.
    /// </summary>
    public struct Creator : SingletonCreator
    {
        public string ResourcePath
        {
            get
            {
                return "Core/RSC_ChallengeHandler";
            }
        }
    }

    #endregion Creator

    /// <summary>
    /// Searched by ID and by GetNextChallenge. The procedural blueprints are appended to it the
    /// first time each is built, so it can grow at runtime.
    /// </summary>
    public List<BaseChallenge> challengeLibrary;

    //WARNING: DO NOT TOUCH THIS VALUE, IT WILL ONLY BE CHANGED BY THE CODE
    public BaseChallenge activeChallenge;

    #region Procedural challenges

    /// <summary>
    /// Shared blueprint objects. Each Create method rewrites the ID and maxProgress on the same
    /// instance rather than making a new one, so the latest call decides what a blueprint holds
    /// when StartOrGetChallenge clones it.
    /// </summary>
    public ChallengeSingleRunKillEnemy ProceduralKillEnemyBlueprint;
    public ChallengeSingleRunTakeDamage ProceduralTakeDamageBlueprint;
    public BaseChallenge ProceduralReachMultiplierBluePrint;

    #endregion Procedural challenges

    /// <summary>
    /// Challenges completed since the pit stop menu last opened; they stay alive until
    /// OnPitStopMenuFullyOpened destroys them.
    /// </summary>
    private readonly List<BaseChallenge> completedChallengesThisSprint = new List<BaseChallenge>();


    /// <summary>
    /// Base Awake runs before Initialize, so the singleton base has done its setup before any
    /// message handlers are registered.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(this.gameObject);
        Initialize();
    }

    private void Initialize()
    {
        MessageSystem.Register<SavegameLoadDone>(OnSavegameLoaded, gameObject);
        MessageSystem.Register<BeforeSave>(ConsolidateSavegame, gameObject);
        MessageSystem.Register<OnPitStopMenuFullyOpened>(OnPitStopMenuFullyOpened, gameObject);
        MessageSystem.Register<SwitchGameMode>(OnSwitchGameMode, gameObject);

        // If a save game was already loaded before this handler existed, its SavegameLoadDone
        // message has already gone out. The load is replayed here, with a message built from true,
        // so the saved challenge is still restored.
        if (MonoSingleton<SessionHandler>.IsLoaded && MonoSingleton<SessionHandler>.Instance.SaveGame != null)
        {
            OnSavegameLoaded(new SavegameLoadDone(true));
        }
    }

    /// <summary>
    /// Hides the current global challenge object in the endless runner mode and shows it in every
    /// other mode. SetActive(false) keeps the object and its fields but stops its per-frame Update.
    /// </summary>
    void OnSwitchGameMode(SwitchGameMode message)
    {
        if (message.GameMode == GameMode.EndlessRunner)
        {
            if (CurrentGlobalChallenge != null)
            {
                CurrentGlobalChallenge.gameObject.SetActive(false);
            }
        }
        else
        {
            if (CurrentGlobalChallenge != null)
            {
                CurrentGlobalChallenge.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only loads that bring new data rebuild challenges; otherwise the live challenge objects are
    /// kept.
    /// </summary>
    private void OnSavegameLoaded(SavegameLoadDone message)
    {
        if (message.HasNewData)
        {
            CreateChallengesFromSaveGame(MonoSingleton<SessionHandler>.Instance.SaveGame);
        }
    }

    /// <summary>
    /// Destroys the active challenge object and clears the slot. It also forgets completed
    /// challenges still waiting for pit stop cleanup, which the pit stop handler will then no
    /// longer destroy. The save game is not touched here.
    /// </summary>
    public static void Reset()
    {
        if (MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge != null)
        {
            GameObject.Destroy(MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge.gameObject);
        }
        MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge = null;
        MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.completedChallengesThisSprint.Clear();
    }


    /// <summary>
    /// Set only by RegisterChallenge for GLOBAL challenges and not cleared anywhere in this class,
    /// so it can outlive activeChallenge. OnSwitchGameMode toggles its object.
    /// </summary>
    public static BaseChallenge CurrentGlobalChallenge;

    /// <summary>
    /// Library entries take precedence. Only an ID not found there is parsed as a procedural ID,
    /// and null comes back when neither matches.
    /// </summary>
    BaseChallenge GetChallengePrefab(string challengeID)
    {
        for (int i = 0; i < challengeLibrary.Count; i++)
        {
            if (challengeLibrary[i].challengeID == challengeID) return challengeLibrary[i];
        }
        return GetProceduralChallenge(challengeID);
    }

    /// <summary>
    /// Returns the prefab of the newest completed ID, which is the last entry because completions
    /// are appended. This happens only while the save holds no active challenge with a non-empty
    /// ID; otherwise the result is null.
    /// </summary>
    public BaseChallenge GetCompletedChallenge()
    {
        if (MonoSingleton<SessionHandler>.Instance.SaveGame.activeChallenge == null || string.IsNullOrEmpty(MonoSingleton<SessionHandler>.Instance.SaveGame.activeChallenge.challengeID))
        {
            if (MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Count > 0)
            {
                return GetChallengePrefab(MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges[MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Count - 1]);
            }
        }
        return null;
    }

    /// <summary>
    /// A completed ID gives null. An active challenge with the same ID is returned as is, and a
    /// different one is destroyed before the new prefab is cloned. The new instance is not stored
    /// here; activeChallenge changes only when RegisterChallenge is called.
    /// </summary>
    public BaseChallenge StartOrGetChallenge(string challengeID)
    {
        if (MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Contains(challengeID))
        {
            Debug.Log(string.Format("Challenge {0} is allready completed", challengeID));
            return null;
        }

        if (activeChallenge != null)
        {
            if (activeChallenge.challengeID == challengeID)
            {                
                return activeChallenge;
            }
            else
            {                
                Destroy(activeChallenge.gameObject);
            }
        }

        var prefab = GetChallengePrefab(challengeID);

        if (prefab == null)
        {
            Debug.LogError(string.Format("There is no challenge with id {0} in the library.", challengeID));
            return null;
        }

        // Instantiate clones the prefab, so a procedural copy keeps the ID and maxProgress written
        // by the latest Create call on its blueprint.
        var challenge = Instantiate<BaseChallenge>(prefab);

        return challenge;
    }

    /// <summary>
    /// Makes the challenge the active one and announces it. It then writes it into the save through
    /// ConsolidateSavegame right away, without waiting for the next BeforeSave message.
    /// </summary>
    public static void RegisterChallenge(BaseChallenge challenge)
    {
        //yeah, ugly code but it works for now
        if (challenge.superCategory == BaseChallenge.ChallengeSuperCategory.GLOBAL)
        {
            CurrentGlobalChallenge = challenge;
        }

        MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge = challenge;

        MessageSystem.Send<ChallengeStartedInfo>(new ChallengeStartedInfo(challenge));
        ConsolidateSavegame(new BeforeSave());
    }

    /// <summary>
    /// Clears the slot only if this very challenge holds it, so unregistering a replaced challenge
    /// leaves the newer one active. The save is refreshed either way.
    /// </summary>
    public static void UnregisterChallenge(BaseChallenge challenge)
    {
        if (MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge == challenge)
        {
            MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge = null;
        }
        ConsolidateSavegame(new BeforeSave());
    }

    /// <summary>
    /// The save's activeChallenge entry is not cleared here. It changes on the next
    /// ConsolidateSavegame, for example at the next BeforeSave.
    /// </summary>
    public static void ChallengeCompleted(BaseChallenge challenge)
    {
        // Put it in the list of completed challenges
        if (!MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Contains(challenge.challengeID))
        {
            MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Add(challenge.challengeID);
        }

        // Set active challenge to none, so it does not accidentally get reused
        MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge = null;

        // Put it in our list with completed challanges for this sprint so we can clean it up when the pitstop is open
        MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.completedChallengesThisSprint.Add(challenge);

        MessageSystem.Send<ChallengeCompletedInfo>(new ChallengeCompletedInfo(challenge));
    }

    /// <summary>
    /// The null check skips entries whose objects were already destroyed, which Unity's overloaded
    /// equality reports as null.
    /// </summary>
    void OnPitStopMenuFullyOpened(OnPitStopMenuFullyOpened message)
    {
        for (int i = 0; i < completedChallengesThisSprint.Count; i++)
        {
            if(completedChallengesThisSprint[i] != null)
            {
                Destroy(completedChallengesThisSprint[i].gameObject);
            }
        }
        completedChallengesThisSprint.Clear();
    }

    /// <summary>
    /// Stores the active challenge in the save as ChallengeData, or null when none is active.
    /// Besides BeforeSave, RegisterChallenge and UnregisterChallenge call it directly.
    /// </summary>
    public static void ConsolidateSavegame(BeforeSave message)
    {
        if (MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge != null)
        {
            MonoSingleton<SessionHandler>.Instance.SaveGame.activeChallenge = MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.activeChallenge.ToChallengeData();
        }
        else
        {
            MonoSingleton<SessionHandler>.Instance.SaveGame.activeChallenge = null;
        }
    }

    /// <summary>
    /// Kiosk mode makes the save carry KioskModeChallenge as the active ID when it has none and
    /// also marks that ID completed, so the completed check below never starts it. Outside kiosk
    /// mode, a null active entry ends the method, and a completed ID starts nothing.
    /// </summary>
    public static void CreateChallengesFromSaveGame(SaveGame saveGame)
    {
        if(Core.ConfigurationOverride.KioskMode)
        {
            if(saveGame.activeChallenge == null)
            {
                saveGame.activeChallenge = new ActiveChallengeData();
            }

            if(string.IsNullOrEmpty(saveGame.activeChallenge.challengeID))
            {
                saveGame.activeChallenge.challengeID = "KioskModeChallenge";
            }

            if(!saveGame.completedChallenges.Contains("KioskModeChallenge"))
            {
                saveGame.completedChallenges.Add("KioskModeChallenge");
            }
        }

        if (saveGame.activeChallenge == null) return;

        string id = saveGame.activeChallenge.challengeID;
        int progress = saveGame.activeChallenge.progress;

        if (id != string.Empty && !saveGame.completedChallenges.Contains(id))
        {
            var challenge = MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.StartOrGetChallenge(id);
            if (challenge != null)
            {
                // SetProgress runs on whatever comes back, whether freshly cloned or the already
                // active object.
                challenge.SetProgress(progress);
            }
        }
        
    }

    /// <summary>
    /// Among library challenges of the given super category that are uncompleted and whose
    /// difficultyIndex is not -1, picks the lowest difficultyIndex. On a tie the earlier entry
    /// stays unless it has the sub category to avoid and the later one does not. Example with
    /// preferOtherThanSubCategory X: A(2, X), B(1, X), C(1, Y) gives A first, then B as easier,
    /// then C replacing B because B is X.
    /// </summary>
    public BaseChallenge GetNextChallenge(BaseChallenge.ChallengeSuperCategory fromSuperCategory, string preferOtherThanSubCategory)
    {
        BaseChallenge challenge = null;
        for (int i = 0; i < challengeLibrary.Count; i++)
        {
            // Don't follow up with procedural that was generated for non-discoverable challenges
            if (challengeLibrary[i].difficultyIndex == -1)
            {
                continue;
            }

            // Get challenges for same super category
            if (challengeLibrary[i].superCategory != fromSuperCategory)
            {
                continue;
            }

            // Skip completed challenges
            if (MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Contains(challengeLibrary[i].challengeID))
            {
                continue;
            }

            // Pick the first / lowest one we find
            if (challenge == null)
            {
                challenge = challengeLibrary[i];
            }
            else
            {
                // Skip ones that have a higher difficulty than the one we've already selected
                if (challengeLibrary[i].difficultyIndex > challenge.difficultyIndex)
                {
                    continue;
                }

                // Pick if the currently selected one has higher difficulty
                if (challengeLibrary[i].difficultyIndex < challenge.difficultyIndex)
                {
                    challenge = challengeLibrary[i];

                }
                // Pick if the currently selected one has a similar sub category as we want to prefer one other than
                else if (challenge.subCategory == preferOtherThanSubCategory && challengeLibrary[i].subCategory != preferOtherThanSubCategory)
                {
                    challenge = challengeLibrary[i];
                }
                
            }
        }

        // When nothing in the library qualifies, a procedural challenge is built, which also
        // increments a counter in the save.
        if (challenge == null)
        {
            challenge = CreateNextProceduralChallenge();
        }

        return challenge;
    }

    #region Procedural Challenges

    /// <summary>
    /// Advances whichever procedural type has the lowest counter, breaking ties in the order kill,
    /// take damage, multiplier. Example: counts 2, 2, 1 give a multiplier challenge with iteration
    /// 1, and the resulting 2, 2, 2 then give a kill challenge. The count before the increment is
    /// the iteration number.
    /// </summary>
    public BaseChallenge CreateNextProceduralChallenge()
    {
        SaveGame sg = MonoSingleton<SessionHandler>.Instance.SaveGame;
        if (sg.ProceduralKillWithoutDamageChallengeCount <= sg.ProceduralTakeDamageChallengeCount &&
            sg.ProceduralKillWithoutDamageChallengeCount <= sg.ProceduralGainMultiplierChallengeCount)
        {
            int iterationCount = sg.ProceduralKillWithoutDamageChallengeCount;
            sg.ProceduralKillWithoutDamageChallengeCount++;
            return CreateProceduralKillWithoutDamage(iterationCount);
        }
        else if (sg.ProceduralTakeDamageChallengeCount <= sg.ProceduralGainMultiplierChallengeCount)
        {
            int iterationCount = sg.ProceduralTakeDamageChallengeCount;
            sg.ProceduralTakeDamageChallengeCount++;
            return CreateProceduralTakeDamage(iterationCount);
        }
        else
        {
            int iterationCount = sg.ProceduralGainMultiplierChallengeCount;
            sg.ProceduralGainMultiplierChallengeCount++;
            return CreateProceduralReachMultiplier(iterationCount);
        }
    }

    /// <summary>
    /// Splits an ID such as ProceduralTakeDamage_4 into its prefix and iteration 4, then rebuilds
    /// that blueprint. A missing or unparsable number leaves iterationCount at 0, because TryParse
    /// writes 0 on failure. An unknown prefix returns null.
    /// </summary>
    public BaseChallenge GetProceduralChallenge(string challengeID)
    {
        var sp = challengeID.Split('_');
        var id = sp[0];
        int iterationCount;
        int.TryParse(sp.Length > 1 ? sp[1] : string.Empty, out iterationCount);

        if (id == ProceduralKillEnemyID)
        {
            return CreateProceduralKillWithoutDamage(iterationCount);
        }
        else if (id == ProceduralTakeDamageID)
        {
            return CreateProceduralTakeDamage(iterationCount);
        }
        else if (id == ProceduralReachMultiplierID)
        {
            return CreateProceduralReachMultiplier(iterationCount);
        }
        return null;
    }

    /// <summary>
    /// The target grows by two kills per iteration: challenge 0 needs 15 and challenge 3 needs 21.
    /// The blueprint is added to the library once, so later lookups find it under its latest ID.
    /// </summary>
    public BaseChallenge CreateProceduralKillWithoutDamage(int challengeNumber)
    {
        ProceduralKillEnemyBlueprint.challengeID = ProceduralKillEnemyID + "_" + challengeNumber.ToString(CultureInfo.InvariantCulture);
        ProceduralKillEnemyBlueprint.maxProgress = 15 + (challengeNumber * 2);

        if (!challengeLibrary.Contains(ProceduralKillEnemyBlueprint))
        {
            challengeLibrary.Add(ProceduralKillEnemyBlueprint);
        }

        return ProceduralKillEnemyBlueprint;
    }

    /// <summary>
    /// The target is 8 plus the iteration number: challenge 0 needs 8 and challenge 5 needs 13.
    /// </summary>
    public BaseChallenge CreateProceduralTakeDamage(int challengeNumber)
    {
        ProceduralTakeDamageBlueprint.challengeID = ProceduralTakeDamageID + "_" + challengeNumber.ToString(CultureInfo.InvariantCulture);
        ProceduralTakeDamageBlueprint.maxProgress = 8 + challengeNumber;

        if (!challengeLibrary.Contains(ProceduralTakeDamageBlueprint))
        {
            challengeLibrary.Add(ProceduralTakeDamageBlueprint);
        }

        return ProceduralTakeDamageBlueprint;
    }

    /// <summary>
    /// maxProgress is 12 for every iteration; only the number in the ID changes.
    /// </summary>
    public BaseChallenge CreateProceduralReachMultiplier(int challengeNumber)
    {
        ProceduralReachMultiplierBluePrint.challengeID = ProceduralReachMultiplierID + "_" + challengeNumber.ToString(CultureInfo.InvariantCulture);
        ProceduralReachMultiplierBluePrint.maxProgress = 12;

        if (!challengeLibrary.Contains(ProceduralReachMultiplierBluePrint))
        {
            challengeLibrary.Add(ProceduralReachMultiplierBluePrint);
        }

        return ProceduralReachMultiplierBluePrint;
    }

    #endregion Procedural Challenges
}
