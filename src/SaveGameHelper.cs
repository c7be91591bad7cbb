/*
 * Keeps the player's SaveGame in a local slot and a cloud copy, with a second local slot holding
 * offline vault transactions. Both slot names are prefixed with the current social ID, so each
 * signed-in identity reads and writes its own slots. LoadLocal or Reset must run first, because
 * LoadCloud and Save read Game. LoadCloud fetches the cloud save, decides whether cloud or local
 * wins, keeps the better of some fields from the loser, reloads the vault and writes the result
 * back. Save writes locally and uploads only when the content hash differs from the last one
 * stored, and progress is reported through MessageSystem messages rather than return values.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using Lift;
using Lift.Infrastructure;
using JsonFx.Json;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Framework;
using UnityEngine.SocialPlatforms;

public class SaveGameHelper
{
	/// <summary>
	/// Slot suffixes; every read, write and delete prefixes them with gameCenterID, except the
	/// anonymous branch of Reset.
	/// </summary>
	public const string SAVESLOT = "SaveGame";
	public const string TRANSACTIONSLOT = "Cache";

	public SaveGame Game;

	private SaveLoadObject _saveGameLoader;
	/// <summary>
	/// Passed to every write. LoadLocal fills it from the save slot, then LoadTransactions
	/// overwrites it through its own out parameter, so after LoadLocal it holds the transaction
	/// slot's read result.
	/// </summary>
	private uint _version = 0;
	private MonoBehaviour _owner;

	/// <summary>
	/// Set the first time a LoadCloud callback runs, whatever the outcome. Save refuses to upload
	/// while it is false.
	/// </summary>
	private bool _hasTriedFirstCloudLoad = false;
	/// <summary>
	/// Static so other code can check it without the instance. It is set after a decoded cloud load
	/// and after a failed fetch, but not on the hash-match path.
	/// </summary>
	public static bool InitialCloudLoadDone = false;

    /// <summary>
    /// The owner runs the cloud coroutines started by LoadCloud and non-blocking Save.
    /// </summary>
    public SaveGameHelper(MonoBehaviour owner)
    {
        _saveGameLoader = new SaveLoadObject(true);

        _owner = owner;

        MessageSystem.Register<FetchCloudsave>(DoRelogin);
    }

    /// <summary>
    /// When non-null, Save writes this text as UTF-8 into the transaction slot. DeleteTransactions
    /// sets it to empty rather than null, so later Saves keep rewriting that slot.
    /// </summary>
    static public string TransactionData = null;

    static public string facebookID
    {
        get
        {
            if (MonoSingleton<FacebookHelper>.Instance.IsLoggedIn)
            {
                return FacebookHelper.UserID;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Prefers the platform social user, falls back to the Facebook ID, else empty. Because this is
    /// the slot prefix, signing in or out makes the same helper address different slots.
    /// </summary>
    static public string gameCenterID
    {
        get
        {
            if (Social.localUser.authenticated)
            {
                return Social.localUser.id;
            }
            if (MonoSingleton<FacebookHelper>.Instance.IsLoggedIn)
            {
                return FacebookHelper.UserID;
            }

            return string.Empty;
        }
    }

    static public bool MustDoCloudMerge
    {
        get { return false; }
        private set { }
    }

    public void LoadLocal()
    {
        // Any result other than Ok, including errors other than a missing container, falls through
        // to a fresh SaveGame below.
        SaveLoadResult returnResult = _saveGameLoader.ReadJsonObject<SaveGame>(gameCenterID + SAVESLOT, out Game, out _version);
        if (returnResult != SaveLoadResult.Ok)
        {
            Game = new SaveGame();
            Game.GameCenterID = gameCenterID;
        }

        // Runs on both a loaded and a fresh save, so later code sees the current format either
        // way.
        Game.Upgrade();

        MonoSingleton<SessionHandler>.Instance.GameMode = Game.LastPlayedGameMode;

        // Sent with true even when a fresh save replaced a failed read; the transaction slot is
        // loaded only after this message.
        MessageSystem.Send<SavegameLoadDone>(new SavegameLoadDone(true));

        // The container is created only when it was missing, with a size argument of 1000.
        if (returnResult == SaveLoadResult.ErrorContainerDoesNotExist)
        {
            _saveGameLoader.Create(gameCenterID + SAVESLOT, 1000);
        }

        LoadTransactions();

        // Default items go only to a save that was just created, matching the fresh SaveGame
        // above.
        if (returnResult != SaveLoadResult.Ok)
        {
            GiveDefaultItems();
        }
    }

    /// <summary>
    /// A new save game owns the default item of each vanity slot, the one CheckVanityDefaults
    /// equips.
    /// </summary>
    void GiveDefaultItems()
    {
        // Gives one of each VanityType's default item, so adding an enum value requires
        // ItemLibrary to have a default for it.
        foreach (VanityType type in Enum.GetValues(typeof(VanityType)))
        {
            IdentityHandler.Vault.Give(MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem(type).BrainCloudKey, 1, false);
        }
    }

    /// <summary>
    /// A missing or unreadable transaction slot leaves the vault unchanged; otherwise the bytes are
    /// decoded as UTF-8 text for the vault.
    /// </summary>
    void LoadTransactions()
    {
        byte[] bytes;
        SaveLoadResult res = _saveGameLoader.Read(gameCenterID + TRANSACTIONSLOT, out bytes, out _version);
        if( res == SaveLoadResult.Ok )
        {
            string data = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            IdentityHandler.Vault.LoadTransactions(data);
        }
    }
	
	public void TryCloudReloginLater()
    {
        MustDoCloudMerge = true;
    }

    /// <summary>
    /// forceTakeCloudSave makes the cloud copy win and wipes offline transactions. resetAfterLoad
    /// reloads the session and restarts the game flow afterwards. The callback, when given, gets
    /// true in every branch that completes, failures included.
    /// </summary>
    public void LoadCloud( bool resetAfterLoad, bool forceTakeCloudSave, System.Action<bool> callback = null )
    {
        // The hash of the last upload is sent with the request. When the server's data matches it,
        // the callback takes the DataMatchedHash branch and leaves Game untouched.
        string saveHash = PlayerPrefs.GetString("localSaveHash", string.Empty);

        _owner.StartCoroutine(LoadSaveCloud.Load(
        gameCenterID + SAVESLOT,
        saveHash,
        data =>
        {
            // Set before any branch, so Save may upload afterwards even when loading failed or
            // threw.
            _hasTriedFirstCloudLoad = true;

            bool cloudSaveFound = false;
            bool cloudSaveTaken = false;
            if (data.DataMatchedHash)
            {
                MessageSystem.Send<SavegameLoadDone>(new SavegameLoadDone(true));
                MessageSystem.Send<CloudLoadDone>(new CloudLoadDone(true));
            }
            else if (data.Success)
            {
                uint haveVersion = 0;

                try
                {
                    // The payload is Base64 of UTF-8 JSON. Any exception here or later in this
                    // block lands in the catch, which sends both done messages with false.
                    byte[] bytes = data.Data.FromBase64();
                    string decodedString = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                    SaveGame cloudSaveGame = JsonReader.Deserialize<SaveGame>(decodedString);
                    haveVersion = (uint) cloudSaveGame.Version;
                    // Counts as pending only when the transaction slot exists and the vault still
                    // lists offline transactions.
                    bool haveOfflineTransactions = _saveGameLoader.Exists(gameCenterID + TRANSACTIONSLOT) && IdentityHandler.Vault.OfflineTransactions.Count() != 0;

                    cloudSaveFound = true;

                    bool takeCloudSave = false;
                    bool wipeOfflineTransactions = false;

                    // A forced load wins outright. Otherwise the cloud wins only with more
                    // CurrentRunEyes: cloud 120 against local 80 takes the cloud, while an equal
                    // count keeps local.
                    if (forceTakeCloudSave)
                    {
                        takeCloudSave = true;
                        wipeOfflineTransactions = true;
                    }
                    else if (haveOfflineTransactions)
                    {
                        Debug.Log("We have transactions");
                        if (cloudSaveGame.MachineId != MachineId())
                        {
                            Debug.Log("Not the same MachineID");
                            //Same life check only...
                            if (cloudSaveGame.CurrentRunEyes > Game.CurrentRunEyes)
                            {
                                Debug.Log("More eyes in cloud");
                                takeCloudSave = true;
                            }
                            else
                            {
                                Debug.Log("Less eyes in cloud");
                                // Local keeps winning here but adopts the cloud's vault data
                                // before the vault is reloaded below.
                                Game.VaultData = cloudSaveGame.VaultData;
                                MustDoCloudMerge = true;
                            }
                        }
                        else
                        {
                            Debug.Log("Not the same machine!");

                            //Same life check only...
                            if (cloudSaveGame.CurrentRunEyes > Game.CurrentRunEyes)
                            {
                                Debug.Log("More eyes in cloud");
                                takeCloudSave = true;
                            }
                            else
                            {
                                Debug.Log("Less eyes in cloud");
                                Game.VaultData = cloudSaveGame.VaultData;
                                MustDoCloudMerge = true;
                            }
                        }
                    }
                    else if (cloudSaveGame.CurrentRunEyes > Game.CurrentRunEyes)
                    {
                        takeCloudSave = true;
                    }

                    // Computed before Game may be replaced and assigned after, so the later of the
                    // two timestamps survives either way.
                    DateTime currentCoinDoublerItem = cloudSaveGame.CoinDoublerLastGiven > Game.CoinDoublerLastGiven ? cloudSaveGame.CoinDoublerLastGiven : Game.CoinDoublerLastGiven;

                    if (takeCloudSave)
                    {
                        Debug.Log("Taking Cloud Game");

                        // Ensure we use the highest progress from both cloud and local save
                        if (Game.activeChallenge != null && cloudSaveGame.activeChallenge != null && Game.activeChallenge.challengeID == cloudSaveGame.activeChallenge.challengeID)
                            cloudSaveGame.activeChallenge.progress = Math.Max(cloudSaveGame.activeChallenge.progress, Game.activeChallenge.progress);

                        // The local identity list replaces the cloud's when the cloud has none or
                        // fewer entries. For example, cloud 1 and local 2 keeps the local list.
                        if (Game.SocialIdentities != null)
                        {
                            if (cloudSaveGame.SocialIdentities == null)
                            {
                                cloudSaveGame.SocialIdentities = Game.SocialIdentities;
                            }
                            else
                                if (cloudSaveGame.SocialIdentities.Count < Game.SocialIdentities.Count)
                            {
                                cloudSaveGame.SocialIdentities = Game.SocialIdentities;
                            }
                        }

						// Score and tier keep the maximum of both saves.
						if ( Game.LastLeaderboardScore > cloudSaveGame.LastLeaderboardScore )
							cloudSaveGame.LastLeaderboardScore = Game.LastLeaderboardScore;

						if ( Game.HighestTierReached > cloudSaveGame.HighestTierReached )
							cloudSaveGame.HighestTierReached = Game.HighestTierReached;

						// The cloud is taken with fewer eyes only through forceTakeCloudSave, so
						// only a forced load reaches this block. It keeps the local run state, egg
						// times and vanity items, and cancels egg and hammer notifications before
						// copying the egg times.
						if ( Game.CurrentRunEyes > cloudSaveGame.CurrentRunEyes )
						{
							cloudSaveGame.CurrentRunDuration = Game.CurrentRunDuration;
							cloudSaveGame.CurrentRunEyes = Game.CurrentRunEyes;
							cloudSaveGame.CurrentRunDamage = Game.CurrentRunDamage;
							cloudSaveGame.CurrentRunMultiplier = Game.CurrentRunMultiplier;
							cloudSaveGame.CurrentPickedUpTombstones = Game.CurrentPickedUpTombstones;
							cloudSaveGame.CurrentRunID = Game.CurrentRunID;
							cloudSaveGame.CurrentPistops = Game.CurrentPistops;
							cloudSaveGame.CurrentReviveDecisions = Game.CurrentReviveDecisions;
							MonoSingleton<EggsAndHammers>.Instance.CancelAllNotifications();
							foreach ( ItemTypeEgg egg in MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.Eggs )
							{
								cloudSaveGame.SetSaveGameEggTime( egg, Game.GetSaveGameEggTime( egg ) );
							}
							cloudSaveGame.activeVanityItems = Game.activeVanityItems;
						}

                        // From here on Game is the cloud copy, and the session is reloaded from it
                        // before the vanity items are activated.
                        Game = cloudSaveGame;
                        SessionHandler.GameSession.LoadSavegame(Game);
                        if (LemmyVanityItemsHandler.Instance != null)
                        {
                            LemmyVanityItemsHandler.Instance.ActivateSaveItems();
                        }
                    }
                    else
                    {
                        //We dont use cloud save at all, but we update some stuf possibly
                        Debug.Log("Not Taking Cloud Game");
                        // While local wins, the cloud can only raise the leaderboard score, and
                        // its vanity items are adopted when its Version is higher.
                        if (cloudSaveGame.LastLeaderboardScore > Game.LastLeaderboardScore)
                            Game.LastLeaderboardScore = cloudSaveGame.LastLeaderboardScore;

                        if( cloudSaveGame.Version > Game.Version )
                        {
							Game.activeVanityItems = cloudSaveGame.activeVanityItems;
                        }

                        if (Game.CurrentRunEyes < cloudSaveGame.CurrentRunEyes)
                        {
                            SessionHandler.GameSession.LoadSavegame(cloudSaveGame);
                        }
                    }

                    if (LemmyVanityItemsHandler.Instance != null)
                    {
                        LemmyVanityItemsHandler.Instance.ActivateSaveItems();
                    }

                    Game.CoinDoublerLastGiven = currentCoinDoublerItem;
                    
                    // Wiping happens before the vault is reloaded from Game, so the wiped
                    // transactions are not applied below.
                    if (wipeOfflineTransactions)
                    {
                        IdentityHandler.Vault.WipeOfflineTransactions();
                    }

                    // Upgrade runs again because Game may now be a cloud copy in an older format.
                    Game.Upgrade();

                    IdentityHandler.Vault.Load(Game);


                    bool transactionsApplied = false;
                    // Pending transactions are applied to the reloaded vault after the cached
                    // cloud player state is cleared. Without them, coins are corrected from the
                    // server instead.
                    if ((haveOfflineTransactions && IdentityHandler.Vault.OfflineTransactions.Count() > 0) || MustDoCloudMerge)
                    {
                        Debug.Log(string.Format("Merge transactions! Gold before {0}F/{1}P", IdentityHandler.Vault.FreeCoins, IdentityHandler.Vault.PaidCoins));

                        MonoSingleton<BrainCloudHelper>.Instance.CloudPlayerState = null;

                        IdentityHandler.Vault.ApplyOfflineTransactions(true, delegate (bool success)
                        {
                            transactionsApplied = success;
                        });
                        transactionsApplied = true;
                    } 
                    else 
                    {
                        MonoSingleton<BrainCloudHelper>.Instance.FixCoinsFromBrainCloud();

                        Debug.Log(string.Format("Gold after {0}F/{1}P", IdentityHandler.Vault.FreeCoins, IdentityHandler.Vault.PaidCoins));
                    }

                    // Aligns the save with the identity whose slot it is about to be written to.
                    if (Game.GameCenterID != gameCenterID)
                    {
                        Debug.Log("GameCenterID not set!");
                        Game.GameCenterID = gameCenterID;
                    }

                    InitialCloudLoadDone = true;
                    MonoSingleton<SessionHandler>.Instance.GameMode = Game.LastPlayedGameMode;
                    MessageSystem.Send<SavegameLoadDone>(new SavegameLoadDone(true));
                    MessageSystem.Send<CloudLoadDone>(new CloudLoadDone(true));

                    // After applying transactions, a full Save bumps the version and uploads.
                    // Otherwise only the local slot is rewritten with the current version.
                    if (transactionsApplied)
                    {
                        Save(false);
                    }
                    else
                    {
                        _saveGameLoader.WriteJsonObject<SaveGame>(gameCenterID + SAVESLOT, _version, Game);
                    }

                    cloudSaveTaken = true;

                    MessageSystem.Send<SaveGameMerged>(new SaveGameMerged());

                    // The session is loaded from the merged Game before the restart flow begins.
                    if (resetAfterLoad)
                    {
                        SessionHandler.GameSession.LoadSavegame(Game);
                        TransitionManagerGlobal.StartRestartWithNewSavegameFlow();
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log("Exception in CloudLoad: " + ex.ToString());
                    MessageSystem.Send<SavegameLoadDone>(new SavegameLoadDone(false));
                    MessageSystem.Send<CloudLoadDone>(new CloudLoadDone(false));
                }
            }
            else
            {
                Debug.Log("Data is no success!: " + data.ErrorMessage);

                // "Not Found" means no cloud save exists, so the load counts as found and taken.
                // Any other error sets MustDoCloudMerge.
                if (data.ErrorMessage != "Not Found")
                {
                    MustDoCloudMerge = true;
                }
                else
                {
                    cloudSaveFound = true;
                    cloudSaveTaken = true;
                }

                // Pending offline transactions are applied even without a cloud save, after the
                // cached cloud player state is cleared.
                if (IdentityHandler.Vault.OfflineTransactions.Count() > 0 || MustDoCloudMerge)
                {
                    Debug.Log(string.Format("Merge transactions! Gold before {0}F/{1}P", IdentityHandler.Vault.FreeCoins, IdentityHandler.Vault.PaidCoins));

                    MonoSingleton<BrainCloudHelper>.Instance.CloudPlayerState = null;

                    IdentityHandler.Vault.ApplyOfflineTransactions(true, delegate (bool success)
                    {
                    });
                }

                // Vanity defaults are checked before the save items are activated.
                MonoSingleton<SessionHandler>.Instance.CheckVanityDefaults();

                if (LemmyVanityItemsHandler.Instance != null)
                {
                    LemmyVanityItemsHandler.Instance.ActivateSaveItems();
                }

                InitialCloudLoadDone = true;
                // The done messages carry false in this branch, even for "Not Found".
                MessageSystem.Send<SavegameLoadDone>(new SavegameLoadDone(false));
                MessageSystem.Send<CloudLoadDone>(new CloudLoadDone(false));

                if (resetAfterLoad)
                {
                    // The session is reset at the current tier rather than loaded from Game.
                    MonoSingleton<SessionHandler>.Instance.ResetSession( SprintTier.CurrentTier );
                    TransitionManagerGlobal.StartRestartWithNewSavegameFlow();
                }
            }

            if (MustDoCloudMerge && cloudSaveFound)
            {
                MustDoCloudMerge = false;
                MessageSystem.Send<FetchCloudSaveDone>( new FetchCloudSaveDone(cloudSaveTaken ));
            }

            if (callback != null)
            {
                callback(true);
            }
        }
        ));
    }

    /// <summary>
    /// Device name and unique identifier joined by "@". Save stamps it into the save, and LoadCloud
    /// reads it back from the cloud copy.
    /// </summary>
    string MachineId()
    {
        return SystemInfo.deviceName + "@" + SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Steps run in order: stamp the machine ID, bump the version, write locally, write the
    /// transaction slot, then upload unless offlineOnly is set or the gates below stop it.
    /// </summary>
    public void Save( bool offlineOnly, bool blocking = false )
    {
        Game.MachineId = MachineId();
        _version++;

        byte[] bytes;
		int eyeCount = Game.CurrentRunEyes;

        // Fills GameCenterID only when it is still empty and the platform user is signed in.
        if (Social.localUser.authenticated && string.IsNullOrEmpty(Game.GameCenterID))
        {
            Game.GameCenterID = gameCenterID;
        }

        if (BrainCloudWrapper.GetBC().Authenticated)
        {
        }

        // The bytes from this local write are what get hashed and uploaded, so the cloud copy
        // matches the local content.
        SaveLoadResult returnResult = _saveGameLoader.WriteJsonObject<SaveGame>(gameCenterID + SAVESLOT, _version, Game, out bytes);
        // A failed local write reports failure and skips the transaction slot and the upload.
        if (returnResult != SaveLoadResult.Ok)
        {
            MessageSystem.Send<CloudSaveResult>(new CloudSaveResult(false));
            return;
        }

		MessageSystem.Send<SavegameSaved>(new SavegameSaved());

        if (TransactionData != null)
        {
            byte[] data = Encoding.UTF8.GetBytes(TransactionData);
            // The slot is created at the exact byte length before the write.
            _saveGameLoader.Create(gameCenterID + TRANSACTIONSLOT, data.Length);
            _saveGameLoader.Write(gameCenterID + TRANSACTIONSLOT, _version, data);
        }

        if (offlineOnly)
            return;

        // Until LoadCloud has run its callback once, uploads are refused and reported as failed.
        if (MustDoCloudMerge || _hasTriedFirstCloudLoad == false)
        {
            MessageSystem.Send<CloudSaveResult>(new CloudSaveResult(false));
            return;
        }

        // The SHA-256 of the bytes is compared with the last stored hash. Identical content
        // reports success without uploading.
        string encodedData = Convert.ToBase64String(bytes);
        string saveHash = LoadSaveCloud.CalculateSHA256Hash(bytes);
        string localSaveHash = PlayerPrefs.GetString("localSaveHash", string.Empty);
        Debug.Log("Saving 3: " + localSaveHash + " = " + saveHash);

        if (localSaveHash != saveHash)
        {
            MessageSystem.Send<CloudSaveBegin>(new CloudSaveBegin());

            // The hash is stored before the upload starts, and it is also what LoadCloud sends as
            // the local hash.
            PlayerPrefs.SetString("localSaveHash", saveHash);

            // Both paths store cloudSaveHash on success, but only the coroutine path also deletes
            // the transactions.
            if (blocking)
            {
                LoadSaveCloud.SaveBlocking(gameCenterID + SAVESLOT, encodedData, _version.ToString(), d =>
                {
                    if (d.Success)
                    {
                        PlayerPrefs.SetString("cloudSaveHash", saveHash);
                        MustDoCloudMerge = false;
                    }
                    else
                    {
                        MustDoCloudMerge = d.ErrorCode == LoadSaveCloud.ErrorCode.SessionNotActive || MustDoCloudMerge;
                    }

                    MessageSystem.Send<CloudSaveResult>(new CloudSaveResult(d.Success));
                });
            }
            else
            {
                _owner.StartCoroutine(LoadSaveCloud.Save(gameCenterID + SAVESLOT, encodedData, _version.ToString(), d =>
                {
                    if (d.Success)
                    {
                        PlayerPrefs.SetString("cloudSaveHash", saveHash);
                        MustDoCloudMerge = false;
                        DeleteTransactions();
                    }
                    else
                    {
                        MustDoCloudMerge = d.ErrorCode == LoadSaveCloud.ErrorCode.SessionNotActive || MustDoCloudMerge;
                    }

                    MessageSystem.Send<CloudSaveResult>(new CloudSaveResult(d.Success));
                }));
            }
        }
        else
        {
            MessageSystem.Send<CloudSaveResult>(new CloudSaveResult(true));
        }
    }

    /// <summary>
    /// Clears all three stores of offline transactions: the vault's list, the static text and the
    /// local slot.
    /// </summary>
    public void DeleteTransactions()
    {
        IdentityHandler.Vault.WipeOfflineTransactions();
        TransactionData = String.Empty;
        _saveGameLoader.Delete(gameCenterID + TRANSACTIONSLOT);
    }

    void DoRelogin( FetchCloudsave message )
    {
        if (MustDoCloudMerge)
        {
        }
        else
        {
            MessageSystem.Send<FetchCloudSaveDone>(new FetchCloudSaveDone(true));
        }
    }

    /// <summary>
    /// Only a successful login reloads the cloud save, without reset or force; any other status
    /// reports a failed fetch.
    /// </summary>
    void OnRelogin( LoginStatus status, string gameconfig )
    {
        if (status == LoginStatus.LoginSuccess)
        {
            LoadCloud(false, false);
        }
        else
        {
            MessageSystem.Send<FetchCloudSaveDone>( new FetchCloudSaveDone( false ) );
        }
    }

    /// <summary>
    /// A new empty Game replaces the current one, and the old slots are deleted. The anonymous case
    /// deletes the unprefixed names, but the new slot is always created under the current prefix
    /// and written only if that creation succeeds.
    /// </summary>
    public void Reset(bool isAnonymous = false)
    {
        Game = new SaveGame();
        Game.GameCenterID = gameCenterID;

        if (isAnonymous)
        {
            _saveGameLoader.Delete(SAVESLOT);
            _saveGameLoader.Delete(TRANSACTIONSLOT);
        }
        else
        {
            _saveGameLoader.Delete(gameCenterID + SAVESLOT);
            _saveGameLoader.Delete(gameCenterID + TRANSACTIONSLOT);
        }

        SaveLoadResult returnResult = _saveGameLoader.Create(gameCenterID + SAVESLOT, 1000);
        _version++;

        if (returnResult == SaveLoadResult.Ok)
        {
            _saveGameLoader.WriteJsonObject<SaveGame>(gameCenterID + SAVESLOT, _version, Game);
        }

        // Reset empties the vault before the default items are given, so the defaults end up in
        // the fresh vault.
        IdentityHandler.Vault.Reset();
        GiveDefaultItems();

        // With the hash gone, the next Save uploads regardless of content, and LoadCloud sends an
        // empty hash.
        PlayerPrefs.DeleteKey("localSaveHash");
    }
}
