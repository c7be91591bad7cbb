/*
 * Shows a score leaderboard and animates the local player's move from their previous high score to
 * the new one. OnEnable calls InitializePanel, which records the old high score and then sends a
 * LoadLeaderboard request when the player is signed in, or else feeds itself an empty result.
 * ReceivedLeaderboard sorts the rows, adds a second row for the player's old score, and passes the
 * list to each BrainTier, which reports the entry objects for the old and new scores. A small
 * state machine then waits, scrolls to the old entry, swaps it for a doodle image, scrolls to the
 * new entry and swaps the doodle for it. The SessionHandler game mode picks the campaign or
 * endless table, scroll view and tier set each time they are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using static ElvaRen.Messages.DataSyncMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class BrainLeaderboardController : FSMMonoBehaviour
    {
        #region Variables
        #region Serialized Properties
        public int visibleEntries = 7;
        /// <summary>
        /// Spring strength used when scrolling to the old entry; framingSpeed is used when
        /// scrolling to the new one.
        /// </summary>
        public int initialFramingSpeed = 5;
        public float framingSpeed = 3;
        public float waitTime = 1;
        /// <summary>
        /// Seconds counted down in startSequence before any scrolling begins.
        /// </summary>
        public float delayBeforeSequence = 1;
        /// <summary>
        /// Added to the summed Y in FindPosition, which shifts where the panel comes to rest.
        /// </summary>
        public int doodleOffset = 100;

        #endregion

        #region Other variables
        public UIButton FacebookAll;
        public UIButton XBoxAll;
        public UIButton FacebookAlone;
        public UIButton XBoxAlone;

        public GameObject ConnectAll;
        public GameObject ConnectFB;
        public GameObject ConnectXBox;
        public GameObject CouldntConnect;
        public GameObject LoadingDisplay;
        public GameObject LeaderboardCampaign;
        public GameObject LeaderboardSurvival;

        public UIScrollView scrollViewCampaign;
        public UIScrollView scrollViewEndless;

        public UIFastTable leaderboardTableCampaign;
        public UIFastTable leaderboardTableEndless;

        public GameObject LeaderBrainScroller;
        public UIPanel LeaderBrainPanel;

        /// <summary>
        /// Chosen from the game mode on every read, so a mode change between calls switches the
        /// target.
        /// </summary>
        UIScrollView DraggablePanel
        {
            get
            {
                return MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign ? scrollViewCampaign : scrollViewEndless;
            }
        }

        UIFastTable LeaderboardTable
        {
            get
            {
                return MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign ? leaderboardTableCampaign : leaderboardTableEndless;
            }
        }

        /// <summary>
        /// Built in Start, so both stay null until then, and ReceivedLeaderboard refuses to run
        /// while they are null.
        /// </summary>
        BrainTier[] brainTiersCampaign;
        BrainTier[] brainTiersEndless;

        BrainTier[] BrainTiers
        {
            get
            {
                return MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign ? brainTiersCampaign : brainTiersEndless;
            }
        }

        public Transform brainTiersRootCampaign;
        public Transform brainTiersRootEndless;

        public AnimatedPanel PlayerImageDoodle;
        

        FSMState waiting;
        FSMState startSequence;
        FSMState moveToOldPosition;
        FSMState removePlayer;
        FSMState moveToPosition;
        FSMState addPlayer;
        FSMState done;

        public Color YourColor;
        public Color FriendColor;

        public FabricAudioEventTrigger fabricOnDoodleAppear;
        public FabricAudioEventTrigger fabricOnDoodleDisappear;

    

        /// <summary>
        /// Filled by BrainTier.SetFromPlayer through ref. A non-null myOldEntry makes the sequence
        /// visit the old score first and later swap the doodle for the new entry.
        /// </summary>
        BrainLeaderboardEntry myNewEntry;
        BrainLeaderboardEntry myOldEntry;

        bool connectedToFacebook;
        bool isConnected;
        readonly List<LeaderboardRow> leaderboard = new List<LeaderboardRow>();

        /// <summary>
        /// Holds the negated FindPosition value, which the move states compare with the scroll
        /// panel's local Y.
        /// </summary>
        int targetY;
        float duration; 

        /// <summary>
        /// Set once a leaderboard has been laid out. Later messages are ignored until Reset clears
        /// it.
        /// </summary>
        bool isActive;
        /// <summary>
        /// Kept even when the message is ignored, so the Space key handler can replay the latest
        /// one.
        /// </summary>
        ReceivedLeaderboard oldMessage;
        int oldHighscore;
        #endregion
        #endregion

        #region Properties
        private int OldHighscore
        {
            get
            {
                return this.oldHighscore;
            }
        }
        #endregion

        public override void BatchUpdate()
        {
            base.BatchUpdate();

            // Space resets the panel, forces the old high score to 1 and re-runs the last received
            // leaderboard, which replays the sequence against that score.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                Reset();
                this.oldHighscore = 1;
                this.ReceivedLeaderboard(oldMessage);
            }
        }

        void Start()
        {
            MessageSystem.Register<ReceivedLeaderboard>(ReceivedLeaderboard, gameObject);
            MessageSystem.Register<ConnectionSucceeded>(ConnectionSucceeded, gameObject);
            MessageSystem.Register<SyncAllDone>(OnSyncAllDone, gameObject);

            EventDelegate.Add(FacebookAll.onClick, ConnectToFacebook);
            EventDelegate.Add(XBoxAll.onClick, ConnectToXBox);
            EventDelegate.Add(FacebookAlone.onClick, ConnectToFacebook);
            EventDelegate.Add(XBoxAlone.onClick, ConnectToXBox);

            // AddStateToList takes the update callback before the enter callback. waiting has
            // neither, and done has only an enter.
            waiting = AddStateToList("waiting");
            startSequence = AddStateToList("startSequence", StartSequenceUpdate, StartSequenceEnter);
            moveToOldPosition = AddStateToList("moveToOldPosition", MoveToOldPositionUpdate, MoveToOldPositionEnter);
            removePlayer = AddStateToList("removePlayer", RemovePlayerUpdate, RemovePlayerEnter);
            moveToPosition = AddStateToList("moveToPosition", MoveToPositionUpdate, MoveToPositionEnter);
            addPlayer = AddStateToList("addPlayer", AddPlayerUpdate, AddPlayerEnter);
            done = AddStateToList("done", null, DoneEnter);

            useRealDeltaTime = true;

            //cache the brain tiers for campaign
            brainTiersCampaign = new BrainTier[brainTiersRootCampaign.childCount];
            // Endless mode uses a single tier, taken from the first child of its root.
            brainTiersEndless = new BrainTier[1];
            brainTiersEndless[0] = brainTiersRootEndless.GetChild(0).GetComponent<BrainTier>();
            for (int h = 0; h < brainTiersRootCampaign.childCount; h++)
            {
                BrainTier bt = brainTiersRootCampaign.GetChild(h).GetComponent<BrainTier>();
                // Stored by each tier's TierIndex, not by child order, so the indices must be
                // unique and lie within 0 to childCount minus 1.
                brainTiersCampaign[bt.TierIndex] = bt;

                bt.Initialize();
            }
            ChangeState(waiting);

            // On the first enable, OnEnable runs before Start while the tier arrays are still
            // null, so the empty-board call in InitializePanel returns early. This call repeats it
            // now that the tiers exist.
            if (!isConnected && !connectedToFacebook)
            {
                ReceivedLeaderboard(new ReceivedLeaderboard(new LeaderboardRow[] {}, GameMode.Campaign));
            }
        }

        /// <summary>
        /// Only the endless tiers are re-initialized after a data sync; the campaign tiers keep
        /// their Start initialization.
        /// </summary>
        void OnSyncAllDone(SyncAllDone obj)
        {
            //reinitialize brain tiers for endless
            for (int h = 0; h < brainTiersEndless.Length; h++)
            {
                brainTiersEndless[h].Initialize();
            }
        }

        #region Sequence
        void StartSequenceEnter()
        {
            this.duration = delayBeforeSequence;
            if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
            {
                LeaderboardCampaign.SetActive(true);
                LeaderboardSurvival.SetActive(false);
            }
            else
            {
                LeaderboardCampaign.SetActive(false);
                LeaderboardSurvival.SetActive(true);
            }
        }

        void StartSequenceUpdate(float deltaTime)
        {
            this.duration -= deltaTime;
            if (this.duration <= 0)
            {
                if (myOldEntry != null)
                {
                    ChangeState(moveToOldPosition);
                }
                else
                {
                    ChangeState(moveToPosition);
                }
            }
        }

        void MoveToOldPositionEnter()
        {
            // The scroller is hidden while the sequence runs; DoneEnter shows it again.
            this.LeaderBrainScroller.SetActive(false);
            int yPos = FindPosition(myOldEntry);
            // X is fixed at 245. Example: entry Y -300, parent 0, grandparent -50 and doodleOffset
            // 100 give FindPosition -250, so the panel springs to Y 250.
            Vector3 pos = new Vector3(245, -yPos);
            this.targetY = -yPos;
            SpringPanel.Begin(this.DraggablePanel.gameObject, pos, this.initialFramingSpeed);


        }

        void MoveToOldPositionUpdate(float deltaTime)
        {
            // The state advances only once the spring brings the panel within 1 unit; the move to
            // the new position accepts 5.
            if (this.DraggablePanel.transform.localPosition.y.EqualsWithEpsilon(this.targetY, 1))
            {
                ChangeState(removePlayer);
            }
        }

        void RemovePlayerEnter()
        {
            // The old row closes and the doodle opens in its place, and removePlayer then waits
            // until the doodle is fully open.
            myOldEntry.AnimatedPanel.Close();
            PlayerImageDoodle.Open();
            fabricOnDoodleAppear.PostEvent();
        }

        void RemovePlayerUpdate(float deltaTime)
        {
            if (this.PlayerImageDoodle.IsOpen)
            {
                ChangeState(moveToPosition);
            }
        }

        void MoveToPositionEnter()
        {
            int yPos = FindPosition(myNewEntry);
            Vector3 pos = new Vector3(245, -yPos);
            this.targetY = -yPos;
            SpringPanel.Begin(DraggablePanel.gameObject, pos, framingSpeed);
        }

        void MoveToPositionUpdate(float deltaTime)
        {
            // With an old entry, the doodle still has to be replaced by the new entry; without
            // one, no doodle was opened, so the sequence ends.
            if (this.DraggablePanel.transform.localPosition.y.EqualsWithEpsilon(targetY, 5))
            {
                //the same player was on top (scores were the same) so we can just end the sequence
                if (myOldEntry != null)
                {
                    ChangeState(addPlayer);
                }
                else
                {
                    ChangeState(done);
                }
            }
        }

        void AddPlayerEnter()
        {
            // The new entry was hidden in ReceivedLeaderboard; addPlayer waits until the doodle
            // has fully closed.
            myNewEntry.AnimatedPanel.Open();
            PlayerImageDoodle.Close();
            fabricOnDoodleDisappear.PostEvent();
        }

        void AddPlayerUpdate(float deltaTime)
        {
            if (this.PlayerImageDoodle.IsClosed)
            {
                ChangeState(done);
            }
        }

        void DoneEnter()
        {
            LeaderBrainScroller.SetActive(true);
            if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
            {
                LeaderboardCampaign.SetActive(true);
                LeaderboardSurvival.SetActive(false);
            }
            else
            {
                LeaderboardCampaign.SetActive(false);
                LeaderboardSurvival.SetActive(true);
            }
        }
        #endregion

        /// <summary>
        /// InitializePanel runs first, so the old high score is recorded before any LoadLeaderboard
        /// reply can arrive. The scroller's drag target follows the current mode.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            InitializePanel();

            if (connectedToFacebook || isConnected)
            {
                MessageSystem.Send(new LoadLeaderboard(MonoSingleton<SessionHandler>.Instance.GameMode));
            }

            if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
            {
                LeaderBrainScroller.GetComponent<UIDragScrollView>().scrollView = scrollViewCampaign;
            }
            else
            {
                LeaderBrainScroller.GetComponent<UIDragScrollView>().scrollView = scrollViewEndless;
            }
        }

        /// <summary>
        /// Moves the saved score forward. Example: saved 800 and high score 1200 give oldHighscore
        /// 800 and store 1200. A second call in the same visit therefore reads 1200.
        /// </summary>
        void InitializePanel()
        {
            DraggablePanel.ResetPosition();
            Reset();
            //store old score as true high score
            this.oldHighscore = MonoSingleton<SessionHandler>.Instance.SaveGame.LastLeaderboardScore;
            MonoSingleton<SessionHandler>.Instance.SaveGame.LastLeaderboardScore = MonoSingleton<SessionHandler>.Instance.SaveGame.Highscore;

            PlayerImageDoodle.CloseImmidiate();

            // Social is Unity's platform social API; a signed-in local user counts as connected
            // here.
            isConnected = Social.localUser.authenticated;
            connectedToFacebook = MonoSingleton<FacebookHelper>.Instance.IsLoggedIn;

            isActive = false;

            LeaderboardCampaign.SetActive(false);
            LeaderboardSurvival.SetActive(false);
            CouldntConnect.SetActive(false);
            // The loading display shows only while a social login exists and BrainCloud is
            // connected, and ReceivedLeaderboard hides it.
            LoadingDisplay.SetActive((connectedToFacebook || isConnected) && MonoSingleton<IdentityHandler>.Instance.IsConnectedBrainCloud);

            // In both branches ConnectAll and ConnectXBox end up hidden. ConnectFB appears only
            // without a Facebook login and with BrainCloud connected.
            if (isConnected && connectedToFacebook)
            {
                // both
                ConnectAll.SetActive(false);
                ConnectFB.SetActive(false);
                ConnectXBox.SetActive(false);
            }
            else
            {
                // FB
                ConnectFB.SetActive(!connectedToFacebook && MonoSingleton<IdentityHandler>.Instance.IsConnectedBrainCloud);
                // Xbox or GameCenter
                ConnectXBox.SetActive(false);
                //connectAll
                ConnectAll.SetActive(false);

            }

            if (!isConnected && !connectedToFacebook)
            {
                ReceivedLeaderboard(new ReceivedLeaderboard(new LeaderboardRow[] {}, GameMode.Campaign));
            }
        }


        /// <summary>
        /// Ignored while the panel is inactive. Otherwise it waits for the save game to load before
        /// requesting the leaderboard, and re-initializes the panel now.
        /// </summary>
        void ConnectionSucceeded(ConnectionSucceeded signal)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            MessageSystem.Register<SavegameLoadDone>(SaveGameLoaded);

            InitializePanel();
        }

        /// <summary>
        /// Unregisters itself, so each connection triggers one delayed request, sent after 0.25
        /// real-time seconds.
        /// </summary>
        void SaveGameLoaded(SavegameLoadDone message)
        {
            MessageSystem.UnRegister<SavegameLoadDone>(SaveGameLoaded);
            StartCoroutine(DelayLoadLeaderboard());
        }

        IEnumerator DelayLoadLeaderboard()
        {
            yield return new WaitForSecondsRealtime(0.25f);
            MessageSystem.Send(new LoadLeaderboard(MonoSingleton<SessionHandler>.Instance.GameMode));
        }

        void ConnectToFacebook()
        {
            MessageSystem.Send(new Connect(Assets.Code.Framework.Social.SocialAccount.Facebook));
        }

        void ConnectToGamecenter()
        {
            MessageSystem.Send(new Connect(Assets.Code.Framework.Social.SocialAccount.GameCenter));
        }

        void ConnectToXBox()
        {
            MessageSystem.Send(new Connect(Assets.Code.Framework.Social.SocialAccount.XBoxLive));
        }

        private void ReceivedLeaderboard(ReceivedLeaderboard message)
        {
            this.oldMessage = message;

            if (!gameObject.activeInHierarchy)
                return;

            // Skipped while a board is already laid out, or before Start has built the tier
            // arrays.
            if (isActive || BrainTiers == null)
                return;

            List<LeaderboardRow> rows = message.Rows.ToList();

            // An empty result becomes a one-row board holding the local player and their saved
            // high score.
            if (rows.Count == 0)
            {
                LeaderboardRow row = new LeaderboardRow();
                row.Person = MonoSingleton<IdentityHandler>.Instance.Me;
                row.Position = 1;
                row.Score = MonoSingleton<SessionHandler>.Instance.SaveGame.Highscore;
                rows.Add(row);
            }

            // Sort list of scores
            rows.Sort(Compare);
            
            // Get position (based on localized position)
            for (int h = 0; h < rows.Count; h++)
            {
                // Positions are renumbered 1 to n in sorted order, replacing whatever positions
                // the message carried.
                rows[h].Position = h + 1;
            }

            isActive = true;

            if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
            {
                LeaderboardCampaign.SetActive(true);
                LeaderboardSurvival.SetActive(false);
            }
            else
            {
                LeaderboardCampaign.SetActive(false);
                LeaderboardSurvival.SetActive(true);
            }
            
            LeaderboardRow myRow = null;

            leaderboard.Clear();

            bool inserted = false;
            bool addOldScore = false;
            // The first row that belongs to the player becomes myRow, and a ghost row is wanted
            // when the old high score differs. It goes in just before the first later row scoring
            // below the old score. Example: A 1500, me 1200, B 900 with old 1000 gives A, me,
            // ghost 1000, B, and the ghost copies B's position 3. If the player is not found, no
            // ghost is added.
            foreach (LeaderboardRow row in rows)
            {
                if (!inserted)
                {
                    if (myRow == null)
                    {
                        if (MonoSingleton<IdentityHandler>.Instance.IsThisMe(row.Person))
                        {
                            myRow = row;

                            addOldScore = OldHighscore != myRow.Score;
                        }
                        leaderboard.Add(row);
                    }
                    else if ( addOldScore && row.Score < OldHighscore)
                    {
                        LeaderboardRow oldScore = new LeaderboardRow();
                        oldScore.Person = myRow.Person;
                        oldScore.Position = row.Position;
                        oldScore.Score = OldHighscore;
                        leaderboard.Add(oldScore);
                        leaderboard.Add(row);
                        inserted = true;
                    }
                    else
                    {
                        leaderboard.Add(row);
                    }
                }
                else
                {
                    leaderboard.Add(row);
                }
            }

            // No later row scored lower, so the ghost goes at the end. Example: [A 1500, me 1200]
            // with old 1000 gives the ghost position 2, which is the count before it is added.
            if (!inserted && addOldScore)
            {
                LeaderboardRow oldScore = new LeaderboardRow();
                oldScore.Person = myRow.Person;
                oldScore.Position = leaderboard.Count;
                oldScore.Score = OldHighscore;
                leaderboard.Add(oldScore);
            }

            //SET ITEMS
            this.myOldEntry = null;
            this.myNewEntry = null;

            this.LoadingDisplay.SetActive(false);
            this.LeaderboardCampaign.SetActive(true);

            for (int i = 0; i < BrainTiers.Length; i++)
            {
                BrainTier tier = BrainTiers[i];
                // Each tier receives the player's row, the merged list and the old score, and can
                // set either entry through ref.
                tier.SetFromPlayer(myRow, leaderboard, OldHighscore, ref myNewEntry, ref myOldEntry);
            }
            LeaderboardTable.Reposition();

            // With both entries present, the new one stays hidden until AddPlayerEnter opens it.
            // Otherwise the doodle is closed at once.
            if (myOldEntry != null)
            {
                myOldEntry.gameObject.SetActive(true);
            }
            //we were on top, and new score is on top, so we don't need new player to do the transition
            if (myNewEntry != null && myOldEntry != null)
            {
                myNewEntry.gameObject.SetActive(false);
            }
            else
            {
                PlayerImageDoodle.CloseImmidiate();
            }
            Debug.Log("MyRow: "+ myRow+" ; myNewEntry: " + myNewEntry);
            // Without the player's row or a new entry, the board stays static in the waiting
            // state.
            if (myRow != null && myNewEntry != null)
            {
                ChangeState(startSequence);
            }

            LeaderBrainPanel.Refresh();
        }

        /// <summary>
        /// Sums the local Y of the entry, its parent and its grandparent, so the entry must have at
        /// least two ancestors. doodleOffset is added after the cast, which truncates toward zero.
        /// </summary>
        private int FindPosition(BrainLeaderboardEntry entry)
        {
            return (int)(entry.transform.localPosition.y + entry.transform.parent.localPosition.y + entry.transform.parent.parent.localPosition.y) + doodleOffset;
        }

        /// <summary>
        /// Clearing isActive lets the next ReceivedLeaderboard lay the board out again.
        /// </summary>
        void Reset()
        {
            DraggablePanel.ResetPosition();
            isActive = false;
        }

        /// <summary>
        /// Sorts in descending score order, with nulls last. Example: scores 500 and 900 give -(-1)
        /// = 1, so 900 comes first.
        /// </summary>
        public int Compare(LeaderboardRow x, LeaderboardRow y)
        {
            if (x != null && y != null)
            {
                return -x.Score.CompareTo(y.Score);
            }

            return x == null ? 1 : -1;
        }
    }
}
