/*
 * Turns game, UI, commerce and session messages into named analytics events sent through a
 * UnityAnalyticsEventManager. The constructor subscribes the handlers, and each handler builds an
 * anonymous object with fields for its event. A shared DataSentWithEachEvent instance is set as
 * the manager's default payload. Most handlers call its Update just before sending, so layer, eye
 * count, gold totals and device model are current at that moment. A few fields carry state from
 * one message to the next: the intro start time, timestamps for the last death and the gold
 * screen, and the last menu shown.
 */
using System.Collections.Generic;
using System.Text;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using static ElvaRen.Messages.CommerceMessages;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using UnityEngine;
using Object = UnityEngine.Object;
using SystemInfo = UnityEngine.SystemInfo;

namespace ElvaRen.Tentacles2Touch
{
    public class T2Telemetry
    {
        /// <summary>
        /// Creates and registers the telemetry handler to all required messages.
        /// </summary>
        public T2Telemetry()
        {
            // The payload object is installed as the default first and then filled by Update.
            // Handlers later refresh this same instance before they call Event.
            eventManager = new UnityAnalyticsEventManager();
            eventManager.SetDefaultPayload(dataForEachEvent);
            dataForEachEvent.Update();

            MessageSystem.Register<LevelMessages.ExitPitStop>(OnSprintStart);
            MessageSystem.Register<LemmyMessages.LemmyInLimbo>(OnLemmyDeath);
            MessageSystem.Register<UIMessages.ReviveDuringLimbo>(ReviveDuringLimbo);
            MessageSystem.Register<UIMessages.ForfeitRevive>(ForfeitReviveDuringLimbo);
            MessageSystem.Register<SprintEnded>(SprintEnded);
            MessageSystem.Register<SprintDoubleEarning>(SprintDoubledEarning);
            MessageSystem.Register<GoldAdded>(OnGoldAdded);
            MessageSystem.Register<ItemPurchased>(OnItemPurchased);
            MessageSystem.Register<IAPPurchaseDone>(OnIAPPurchase);
            MessageSystem.Register<InGameInfo.ChallengeCompletedInfo>(OnChallengeComplete);
            MessageSystem.Register<InGameInfo.ChallengeStartedInfo>(OnChallengeStarted);
            // BeginLayer is handled by OnEndLayer, which reports the index of the layer that came
            // before the one now beginning.
            MessageSystem.Register<BeginLayer>(OnEndLayer);
            MessageSystem.Register<UIMessages.EggCracked>(OnEggCracked);
            MessageSystem.Register<MenuShown>(OnMenuShown);
            MessageSystem.Register<IdentityMessages.IdentityInitDone>(OnFirstLogin);
            MessageSystem.Register<LemmyMessages.EquippedGearChanged>(OnEquipmentChanged);
            MessageSystem.Register<SocialMessages.AchievementWasUnlocked>(OnAchievementUnlocked);
            MessageSystem.Register<SessionMessages.RestartedFromLayer>(OnRestartLayer);
            MessageSystem.Register<SessionMessages.SwitchGameMode>(OnSwitchGameMode);
            MessageSystem.Register<InGameInfo.TombstoneInfo>(OnTombstoneCracked);
            MessageSystem.Register<IntroShown>(OnIntroShown);
            MessageSystem.Register<IntroSkip>(OnIntroStop);
            MessageSystem.Register<TutorialStepStart>(OnTutorialStepStart);
            MessageSystem.Register<TutorialStepEnd>(OnTutorialStepEnd);
            MessageSystem.Register<SaveGameMerged>(OnSaveGameMerged);
            MessageSystem.Register<AdShown>(OnAdShown);
            
            MessageSystem.Register<GraphicsMessages.FocusGained>(OnFocusGained);
            MessageSystem.Register<GraphicsMessages.FocusLost>(OnFocusLost);
        }

        /// <summary>
        /// A null Reward marks an interstitial ad, which sends only Type. Otherwise the event
        /// carries the gold reward, the rewarded item key, the lifetime count of ads watched and
        /// the name of the current global state.
        /// </summary>
        private void OnAdShown(AdShown message)
        {
            dataForEachEvent.Update();
            if (message.Reward != null)
            {
                // RewardItem takes precedence over Reward for the Item key. In this branch
                // GoldReward is sent as its raw value rather than as a string.
                if (message.RewardItem != null)
                {
                    var data = new
                    {
                        Reward = message.GoldReward,
                        Item = message.RewardItem.BrainCloudKey,
                        AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched,
                        State = System.Enum.GetName(typeof(Core.State), Core.GlobalState)
                    };
                    eventManager.Event("User_AdShown", data);
                }
                else if (message.Reward != null)
                {
                    var data = new
                    {
                        Reward = message.GoldReward.ToString(),
                        Item = message.Reward.BrainCloudKey,
                        AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched,
                        State = System.Enum.GetName(typeof(Core.State), Core.GlobalState)
                    };
                    eventManager.Event("User_AdShown", data);
                }
                else
                {
                    var data = new
                    {
                        Reward = message.GoldReward.ToString(),
                        Item = "Nothing",
                        AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched, 
                        State = System.Enum.GetName(typeof(Core.State), Core.GlobalState)
                    };
                    eventManager.Event("User_AdShown", data);
                }
            }
            else
            {
                // Interstitial ads carry no reward data, only the ad type alongside the default
                // payload.
                var data = new { Type = "Interstitial" };
                eventManager.Event("User_AdShown", data);
            }
        }

        private void OnSaveGameMerged(SaveGameMerged message)
        {
            dataForEachEvent.Update();
            // This payload is empty, so the event carries only the shared default fields.
            var data = new
            {
            };
            eventManager.Event("User_CloudSaveMerged", data);
        }

        private void OnTutorialStepStart(TutorialStepStart message)
        {
            dataForEachEvent.Update();
            // Sends the step number and name reported by the tutorial message.
            var data = new
            {
                Step = message.StepNumber,
                StepName = message.StepName
            };
            eventManager.Event("Tutorial_Step", data);
        }

        private void OnTutorialStepEnd(TutorialStepEnd message)
        {
            dataForEachEvent.Update();
            var data = new
            {
                Step = message.StepNumber,
                StepName = message.StepName
            };
            eventManager.Event("Tutorial_Step", data);
        }

        private void OnIntroStop(IntroSkip message)
        {
            // HasWatchedIntro is set only in this method. So Intro_Skip is sent at most once per
            // save, and OnIntroShown keeps sending Intro_Start on every showing until then.
            if (!MonoSingleton<SessionHandler>.Instance.SaveGame.HasWatchedIntro)
            {
                MonoSingleton<SessionHandler>.Instance.SaveGame.HasWatchedIntro = true;
                dataForEachEvent.Update();
                var data = new
                {
                    Length = Time.time - _timeInIntro,
                };
                eventManager.Event("Intro_Skip", data);
            }
        }

        private void OnIntroShown(IntroShown message)
        {
            if (!MonoSingleton<SessionHandler>.Instance.SaveGame.HasWatchedIntro)
            {
                // This uses scaled Time.time, the same clock as OnIntroStop, so Length is measured
                // in game-time seconds.
                _timeInIntro = Time.time;
                dataForEachEvent.Update();
                eventManager.Event("Intro_Start", new object());
            }
        }

        private void OnTombstoneCracked(InGameInfo.TombstoneInfo message)
        {
            dataForEachEvent.Update();
            var data = new
            {
                GhostDamage = Lemmy.Instance.healthLogic.Damage
            };
            eventManager.Event("Tombstone_Collected", data);
        }

        private void OnSwitchGameMode(SessionMessages.SwitchGameMode message)
        {
            dataForEachEvent.Update();
            // Enum.GetName returns the member name, or null if the value is not a defined GameMode
            // member.
            var data = new {GameMode = System.Enum.GetName(typeof (GameMode), message.GameMode)};
            eventManager.Event("GameMode_Change", data);
        }

        private void OnFirstLogin(IdentityMessages.IdentityInitDone message)
        {
            // Only the first login sends an event. There is no Update call here, so the default
            // payload holds whatever the last refresh set.
            if (message.FirstTimeLogin)
            {
                var data = new
                {
                };
                eventManager.Event("User_Created", data);
            }
        }

        private void OnMenuShown(MenuShown message)
        {
            // OnEquipmentChanged reads lastMenuOpened to decide whether a gear change counts as
            // Locked.
            lastMenuOpened = message.Menu;
            if (message.Menu == MenuShown.MenuType.GoldShop)
            {
                // realtimeSinceStartup ignores time scale, so this timestamp stays accurate even
                // while the game is paused or slowed.
                _timeOfOpenGoldScreen = Time.realtimeSinceStartup;
            }
            dataForEachEvent.Update();
            var data = new {Menu = System.Enum.GetName(typeof (MenuShown.MenuType), message.Menu)};
            eventManager.Event("Menu_Open", data);
        }

        private void OnSprintStart(LevelMessages.ExitPitStop message)
        {
            // Leaving the opening pitstop is not reported as a sprint start.
            if (message.PitStop.IsOpeningPitstop)
            {
                return;
            }
            dataForEachEvent.Update();
            var sprint = GameFlow.currentSprint;
            string sectionIds = GetSectionEntries(sprint.entries);
            // Reads the BrainCloudKey of all four gear slots, so every slot must hold an item at
            // this point.
            var data = new
            {
                Accessory = LemmyVanityItemsHandler.Instance.GearAccessory.BrainCloudKey,
                Eye = LemmyVanityItemsHandler.Instance.GearEye.BrainCloudKey,
                Tentacle = LemmyVanityItemsHandler.Instance.GearTentacle.BrainCloudKey,
                Trail = LemmyVanityItemsHandler.Instance.GearTrail.BrainCloudKey, 
            };
            eventManager.Event("Sprint_Start", data);
            // A second event marks the start of a survival run. It is sent only in EndlessRunner
            // mode and only when PitstopExitCounter is 0, so later pitstop exits in the same run
            // send only Sprint_Start.
            if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.EndlessRunner && GameFlow.PitstopExitCounter == 0)
            {
                dataForEachEvent.Update();
                eventManager.Event("Survival_StartRun", new object());
            }
        }

        private void OnLemmyDeath(LemmyMessages.LemmyInLimbo message)
        {
            // Uses unscaled real time, like _timeOfOpenGoldScreen.
            _timeOfLastDeath = Time.realtimeSinceStartup;
            dataForEachEvent.Update();
            var sprint = GameFlow.currentSprint;
            // When the death has no aggressor, the literal string "null" is sent so that the Enemy
            // field is never empty.
            string enemy = "null";
            if(Lemmy.Instance.healthLogic.deathDamageData.agressor != null)
            {
                enemy = Lemmy.Instance.healthLogic.deathDamageData.agressor.name;
            }
            var data = new
            {
                Section = LevelSection.CurrentSectionID,
                Enemy = enemy
            };
            eventManager.Event("Sprint_Death2", data);
        }

        private void ForfeitReviveDuringLimbo(UIMessages.ForfeitRevive message)
        {
            SendReviveDecision(false);
        }

        private void ReviveDuringLimbo(UIMessages.ReviveDuringLimbo message)
        {
            SendReviveDecision(true);
        }

        private void SendReviveDecision(bool revived)
        {
            dataForEachEvent.Update();
            var sprint = GameFlow.currentSprint;
            // The revive token count is read from the vault after the decision message arrives.
            var data = new
            {
                Revived = revived,
                ReviveTokens = IdentityHandler.Vault.Count(ItemLibrary.Instance.ReviveToken.BrainCloudKey),
            };
            eventManager.Event("Sprint_ReviveDecision", data);
        }

        private void SprintDoubledEarning(SprintDoubleEarning message)
        {
            dataForEachEvent.Update();
            var sprint = GameFlow.currentSprint;
            // Sent as Sprint_Completed2 with the gold received and whether an ad was watched for
            // the doubled earnings.
            var data = new
            {
                GoldWon = message.GoldRecieved,
                WatchedAd = message.WatchedAd
            };
            eventManager.Event("Sprint_Completed2", data);
        }
        private void SprintEnded(SprintEnded message)
        {
            
            dataForEachEvent.Update();
            var sprint = GameFlow.currentSprint;
            var data = new
            {
                GoldWon = message.GoldRecieved,
                Eyes = message.EyesCollected,
                Duration = (uint)(message.TimeInSprint * 1000f)
            };
            eventManager.Event("Sprint_Completed", data);
        }

        private void OnItemPickup(InGameInfo.PickedUpItemInfo message)
        {
            dataForEachEvent.Update();
            var sprint = GameFlow.currentSprint;
            var data = new
            {
                SprintID = sprint.SprintID,
                SectionID = LevelSection.CurrentSectionID,
                ItemName = message.itemKey
            };
            eventManager.Event("Item_Pickup", data);
        }

        private void OnGoldAdded(GoldAdded message)
        {
            dataForEachEvent.Update();
            var data = new
            {
                Reason = message.Reason,
                Amount = message.AmountAdded
            };
            eventManager.Event("Gold_Receive", data);
        }

        private void OnItemPurchased(ItemPurchased message)
        {
            dataForEachEvent.Update();
            // Both branches send the same four fields; in the first one ItemBundle is null or
            // empty. GoldCost sums free and paid gold, so 30 free plus 20 paid gives 50.
            if (string.IsNullOrEmpty(message.Offer.ItemBundleKey))
            {
                var data = new
                {
                    Item = message.Offer.BrainCloudKey,
                    GoldCost = message.FreeGoldSpend + message.PaidGoldSpend,
                    AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched,
                    ItemBundle = message.Offer.ItemBundleKey
                };
                eventManager.Event("Gold_Spend", data);
            }
            else
            {
                var data = new
                {
                    Item = message.Offer.BrainCloudKey,
                    ItemBundle = message.Offer.ItemBundleKey,
                    AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched,
                    GoldCost = message.FreeGoldSpend + message.PaidGoldSpend
                };
                eventManager.Event("Gold_Spend", data);
            }
        }

        private void OnIAPPurchase(IAPPurchaseDone message)
        {
            // Only successful purchases that carry an offer are reported. Failed or cancelled
            // purchases, and purchases without an offer, send nothing.
            if (message.Status != IAPPurchaseDone.PurchaseStatus.Success)
            {
                return;
            }
            if (message.Offer == null)
            {
                return;
            }
            dataForEachEvent.Update();
            var data = new
            {
                Screen = Core.GlobalState.ToString(),
                GoldQuantity = message.Offer.Quantity,
                AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched,
                Item = message.Offer.BrainCloudKey
            };
            // The gold screen timestamp is reset on each successful purchase, as well as when the
            // gold shop opens.
            _timeOfOpenGoldScreen = Time.realtimeSinceStartup;
            eventManager.Event("Gold_Purchase", data);
        }

        private void OnChallengeComplete(InGameInfo.ChallengeCompletedInfo message)
        {
            dataForEachEvent.Update();
            var data = new
            {
                ChallengeId = message.challenge.challengeID,
                Reward = message.challenge.reward.name
            };
            eventManager.Event("Challenge_Completed", data);
        }
        private void OnChallengeStarted(InGameInfo.ChallengeStartedInfo message)
        {
            dataForEachEvent.Update();
            var data = new { ChallengeId = message.challenge.challengeID };
            eventManager.Event("Challenge_Start", data);
        }

        private void OnEndLayer(BeginLayer message)
        {
            dataForEachEvent.Update();
            // Update sets Layer from the tier, and this line overrides it for this event only. For
            // example, a LayerIndex of 3 gives Layer 2. The next handler's Update overwrites it
            // again.
            dataForEachEvent.Layer = message.LayerIndex - 1;
            var sprint = GameFlow.currentSprint;
            var data = new
            {
                AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched,
                GoldEarnedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalGoldEarned
            };
            eventManager.Event("Layer_Up", data);
        }

        void OnEggCracked(UIMessages.EggCracked message)
        {
            dataForEachEvent.Update();
            var data = new
            {
                EggName = message.Egg.BrainCloudKey,
                AdsWatchedTotal = MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched
            };
            eventManager.Event("Egg_Cracked", data);
        }

        private void OnClawActivated(PowerMessages.BezerkActivated message)
        {
            SendPowerActivated("Bezerk");
        }

        private void OnShieldActivated(PowerMessages.ShieldActivated message)
        {
            SendPowerActivated("Shield");
        }

        private void OnBombActivated(PowerMessages.BombActivated message)
        {
            SendPowerActivated("Bomb");
        }

        /// <summary>
        /// Along with the name of the power used, the event sends the current vault counts of all
        /// three power resources.
        /// </summary>
        private void SendPowerActivated(string name)
        {
            dataForEachEvent.Update();
            var data = new
            {
                SectionID = LevelSection.CurrentSectionID,
                ItemName = name,
                shieldCount = IdentityHandler.Vault.Count(ItemLibrary.Instance.shieldResource.BrainCloudKey),
                bombCount = IdentityHandler.Vault.Count(ItemLibrary.Instance.bombResource.BrainCloudKey),
                bezerkCount = IdentityHandler.Vault.Count(ItemLibrary.Instance.bezerkResource.BrainCloudKey)
            };
            eventManager.Event("Power_Used", data);
        }

        void OnFocusLost(GraphicsMessages.FocusLost message)
        {
        }

        void OnFocusGained(GraphicsMessages.FocusGained message)
        {
        }

        void OnEquipmentChanged(LemmyMessages.EquippedGearChanged message)
        {
            dataForEachEvent.Update();
            var data = new
            {
                OldItem = message.OldItem != null ? message.OldItem.BrainCloudKey : "Null",
                NewItem = message.NewItem != null ? message.NewItem.BrainCloudKey : "Null",
                Locked = lastMenuOpened != MenuShown.MenuType.Gear
            };
            // String equality compares values, so re-equipping the same item, or a change where
            // both sides are null ("Null" == "Null"), sends no event.
            if (data.OldItem != data.NewItem)
            {
                eventManager.Event("Gear_Change", data);
            }
        }

        void OnAchievementUnlocked(SocialMessages.AchievementWasUnlocked message)
        {
            dataForEachEvent.Update();
            var data = new {Achievement = message.Achievement.Name};
            eventManager.Event("Achievement_Unlocked", data);
        }

        void OnRestartLayer(SessionMessages.RestartedFromLayer message)
        {
            dataForEachEvent.Update();
            // Reports the tier number the session restarts from.
            var data = new {Layer = message.NewStartingTier.TierNumber};
            eventManager.Event("Layer_Replay", data);
        }

        /// <summary>
        /// Joins the entries with a trailing comma after each one. For example, ["a","b"] gives
        /// "a,b,", and an empty list gives "". The builder is cleared and reused on each call.
        /// </summary>
        string GetSectionEntries(List<string> entries)
        {
            _stringBuilder.Length = 0;
            for (int i = 0; i < entries.Count; ++i)
            {
                _stringBuilder.Append(entries[i]);
                _stringBuilder.Append(",");
            }
            return _stringBuilder.ToString();
        }

        /// <summary>
        /// Holds the fields sent with every event, refreshed by Update from the session, the save
        /// game, the vault and the system info.
        /// </summary>
        public class DataSentWithEachEvent
        {
            public int Layer;
            public int EyeCount;
            public int TotalGold;
            public int TotalGoldPurchased;
            public string Device;

            public DataSentWithEachEvent() {}

            public void Update()
            {
                SprintTier tier = SprintTier.CurrentTier;
                // EndlessRunner mode has no tier progression, so Layer is sent as -1 there; in
                // other modes it is the current tier's number.
                Layer = MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.EndlessRunner ? -1 : tier.TierNumber;
                EyeCount = SessionHandler.GameSession.RippedEyes;
                Device = UnityEngine.SystemInfo.deviceModel;
                TotalGold = IdentityHandler.Vault.Coins;
                TotalGoldPurchased = MonoSingleton<SessionHandler>.Instance.SaveGame.GoldPurchased;
            }
        }

        /// <summary>
        /// Created once in the constructor and used for every event this instance sends.
        /// </summary>
        private readonly UnityAnalyticsEventManager eventManager;
        private float _timeOfLastDeath;
        private float _timeOfOpenGoldScreen;
        private float _timeInIntro;
        private readonly DataSentWithEachEvent dataForEachEvent = new DataSentWithEachEvent();
        readonly StringBuilder _stringBuilder = new StringBuilder(200);
        /// <summary>
        /// Holds the enum's default value until the first MenuShown message arrives.
        /// </summary>
        private MenuShown.MenuType lastMenuOpened;
    }
}
