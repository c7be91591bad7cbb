/*
 * Serialized holder of localized strings that code reaches through the MonoRSCSingleton instance.
 * The Creator supplies the resource path to that singleton base. Strings are grouped into nested
 * serializable classes plus loose LocalizedString fields, filled in on the object and exposed
 * through getters. Besides Awake, the only logic is RewardStrings picking a random string set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Tentacles2Touch
{
    /// <summary>
    /// This Manager handles all localized string that need to be used in code and don't fit to the UI Text component
    /// 
    /// To get this manager use MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>.Instance;
    /// 
    /// We are using a Creator so the instance knows how to create the manager if it doesn't exist (it's an automatic init)
    /// </summary>
    public class GlobalLocalizationsManager : MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>
    {
        // This struct tells the Instance about the Resource path if it has to create the Manager first (If not existent)
        public struct Creator : SingletonCreator
        {
            /// <summary>
            /// Implemented explicitly, so the path is reachable only through a SingletonCreator
            /// reference, not through a Creator variable directly.
            /// </summary>
            string SingletonCreator.ResourcePath
            {
                get { return "Core/RSC_GlobalLocalizationsManager"; }
            }
        }

        /// <summary>
        /// Private serialized fields are filled by Unity from the stored object and exposed only
        /// through the read-only properties below, so other code cannot replace a group. Renaming
        /// one of these fields drops its stored value unless the old serialized name is carried
        /// over.
        /// </summary>
        [SerializeField]
        private WarningStrings _warningStrings;
        [SerializeField]
        private RewardStrings _rewardStrings;
        [SerializeField]
        private LocalizedString _tierName;
        [SerializeField]
        private LocalizedString _tierInfiniteScore;
        [SerializeField]
        private IAPStrings _IAPStrings;
        [SerializeField]
        private AccessibilityStrings _accessibilityStrings;
        [SerializeField]
        private LocalizedString _xblAppNeedsUpdate;
        [SerializeField]
        private LocalizedString _xblAppNeedsUpdateWPTitle;
        [SerializeField]
        private LocalizedString _xblAppNeedsUpdateWPText;
        [SerializeField]
        private LocalizedString _xblErrorTitle;
        [SerializeField]
        private LocalizedString _xblDelayMessage;
        [SerializeField]
        private LocalizedString _xblDelayButton;
        [SerializeField]
        private LiveTileStrings _liveTileStrings;
        [SerializeField]
        private AdStrings _ads;
        [SerializeField]
        private InfoMessages _infoMessages;
		[SerializeField]
		private LocalizedString _xblWP8ConnectionInfo;

        /// <summary>
        /// Generic button and info labels shared by dialogues. ChangeGameModeAction passes
        /// BasicCancel and BasicOK to ShowChoiceDialouge.
        /// </summary>
        [SerializeField]
        private LocalizedString _basicOK;
        [SerializeField]
        private LocalizedString _basicCancel;
        [SerializeField]
        private LocalizedString _basicClose;
        [SerializeField]
        private LocalizedString _basicInfo;

        /// <summary>
        /// Public fields are serialized by Unity as well, but unlike the private groups any code
        /// can also overwrite them at runtime.
        /// </summary>
        public LocalizedString DailyLoginBonus;

        public LocalizedString EggHatchHammerBonus;
        public LocalizedString EggHatchHammerBonusText;

        public LocalizedString EggHatchHammerNotification;

        #region Properties

        /// <summary>
        /// Returns the serialized WarningStrings instance itself, a class reference, so every
        /// caller sees the same object the inspector edits.
        /// </summary>
        public WarningStrings Warnings
        {
            get { return _warningStrings; }
        }
        /// <summary>
        /// Returns the shared RewardStrings; use GetRandomRewardStringSet on it rather than
        /// reaching into its list.
        /// </summary>
        public RewardStrings Rewards
        {
            get { return _rewardStrings; }
        }

        public LocalizedString TierName
        {
            get { return _tierName; }
        }
        /// <summary>
        /// Callers use the name TierInfinifiteScore while the backing field is _tierInfiniteScore,
        /// so searching for either spelling alone misses the other.
        /// </summary>
        public LocalizedString TierInfinifiteScore
        {
            get { return _tierInfiniteScore; }
        }
        public IAPStrings IAPS
        {
            get { return _IAPStrings; }
        }
        public AccessibilityStrings Accessibility
        {
            get { return _accessibilityStrings; }
        }

        /// <summary>
        /// The XBL group below holds a general update notice, a title and text pair for the WP
        /// variant, an error title, and a delay message with its button label.
        /// </summary>
        public LocalizedString XBLAppNeedsUpdate
        {
            get { return _xblAppNeedsUpdate; }
        }
        public LocalizedString XBLAppNeedsUpdateWPTitle
        {
            get { return _xblAppNeedsUpdateWPTitle; }
        }
        public LocalizedString XBLAppNeedsUpdateWPText
        {
            get { return _xblAppNeedsUpdateWPText; }
        }
        public LocalizedString XBLErrorTitle
        {
            get { return _xblErrorTitle; }
        }
        public LocalizedString XBLDelayMessage
        {
            get { return _xblDelayMessage; }
        }
        public LocalizedString XBLDelayButton
        {
            get { return _xblDelayButton; }
        }

        public LiveTileStrings LiveTiles
        {
            get { return _liveTileStrings; }
        }

        public AdStrings Ads
        {
            get { return _ads; }
        }

        public InfoMessages Info
        {
            get { return _infoMessages; }
        }

		public LocalizedString XBLWP8ConnectionInfo
		{
			get { return _xblWP8ConnectionInfo; }
		}

        /// <summary>
        /// These four getters back the shared dialogue labels declared above them.
        /// </summary>
        public LocalizedString BasicOK
        {
            get { return _basicOK; }
        }
        public LocalizedString BasicCancel
        {
            get { return _basicCancel; }
        }
        public LocalizedString BasicClose
        {
            get { return _basicClose; }
        }
        public LocalizedString BasicInfo
        {
            get { return _basicInfo; }
        }
        #endregion

        /// <summary>
        /// Overrides the base Awake and calls it first, so the base class's own Awake work still
        /// runs before this object is handed on; dropping the base call would skip it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
        }

        #region Inner Classes
        /// <summary>
        /// Nested classes marked [Serializable] are stored and drawn by Unity as blocks inside this
        /// manager's inspector. They are plain classes, not components.
        /// </summary>
        [Serializable]
        public class RewardStrings
        {
            /// <summary>
            /// Initialized to an empty list so the field is not null before deserialization;
            /// entries set in the inspector replace it.
            /// </summary>
            [SerializeField]
            private List<ItemStringsContainer> _possibleStrings = new List<ItemStringsContainer>();

            /// <summary>
            /// Random.Range with int arguments excludes the upper bound, so with 3 entries the
            /// index is 0, 1 or 2, each equally likely. With an empty list Range(0, 0) returns 0
            /// and the indexer throws ArgumentOutOfRangeException, so at least one entry must be
            /// configured.
            /// </summary>
            public ItemStringsContainer GetRandomRewardStringSet()
            {
                return _possibleStrings[UnityEngine.Random.Range(0, _possibleStrings.Count)];
            }
        }

        /// <summary>
        /// Three strings grouped under the CoinsReplacement names. A set is picked whole, so the
        /// name and both descriptions shown together always come from the same entry.
        /// </summary>
        [Serializable]
        public class ItemStringsContainer
        {
            [SerializeField]
            private LocalizedString _coinsReplacementName;
            [SerializeField]
            private LocalizedString _coinsReplacementShortDescription;
            [SerializeField]
            private LocalizedString _coinsReplacementLongDescription;

            #region Properties

            public LocalizedString CoinsReplacementName
            {
                get { return _coinsReplacementName; }
            }

            public LocalizedString CoinsReplacementShortDescription
            {
                get { return _coinsReplacementShortDescription; }
            }

            public LocalizedString CoinsReplacementLongDescription
            {
                get { return _coinsReplacementLongDescription; }
            }
            #endregion
        }

        /// <summary>
        /// Strings for purchase dialogues: offline failure, sync required, not available, purchase
        /// confirmation, the XBox requirement and the store wait. Some messages have their own OK
        /// label.
        /// </summary>
        [Serializable]
        public class IAPStrings
        {
            [SerializeField]
            private LocalizedString _IAPFailedOfflineMessage;
            [SerializeField]
            private LocalizedString _IAPFailedOfflineOK;
            [SerializeField]
            private LocalizedString _syncNeededForIAP;
            [SerializeField]
            private LocalizedString _syncNeededForIAPOK;
            [SerializeField]
            private LocalizedString _IAPNotAvailable;
            [SerializeField]
            private LocalizedString _IAPPurchasedTitle;
            [SerializeField]
            private LocalizedString _IAPPurchasedOK;
            [SerializeField]
            private LocalizedString _IAPNeedsXBox;
            [SerializeField]
            private LocalizedString _waitingForStore;

            #region Properties

            public LocalizedString IapFailedOfflineMessage
            {
                get { return _IAPFailedOfflineMessage; }
            }

            public LocalizedString IapFailedOfflineOK
            {
                get { return _IAPFailedOfflineOK; }
            }

            public LocalizedString SyncNeededForIAP
            {
                get { return _syncNeededForIAP; }
            }

            public LocalizedString SyncNeededForIAPOK
            {
                get { return _syncNeededForIAPOK; }
            }

            public LocalizedString IAPNotAvailable
            {
                get { return _IAPNotAvailable; }
            }

            public LocalizedString IAPPurchasedTitle
            {
                get { return _IAPPurchasedTitle; }
            }

            public LocalizedString IAPPurchasedOK
            {
                get { return _IAPPurchasedOK; }
            }

            /// <summary>
            /// The property IAPNeedsXbox reads the field _IAPNeedsXBox. C# and Unity serialization
            /// both match names case-sensitively, so the two spellings are not interchangeable.
            /// </summary>
            public LocalizedString IAPNeedsXbox
            {
                get { return _IAPNeedsXBox; }
            }

            public LocalizedString WaitingForStore
            {
                get { return _waitingForStore; }
            }
            #endregion
        }

        /// <summary>
        /// Title and text pairs for the high contrast and large font warnings. The inspector lists
        /// them in field order, title first, whatever order the properties appear in.
        /// </summary>
        [Serializable]
        public class AccessibilityStrings
        {
            [SerializeField]
            private LocalizedString _highContrastWarningTitle;
            [SerializeField]
            private LocalizedString _highContrastWarningText;
            [SerializeField]
            private LocalizedString _largeFontWarningTitle;
            [SerializeField]
            private LocalizedString _largeFontWarningText;

            #region Properties

            public LocalizedString HighContrastWarningText
            {
                get { return _highContrastWarningText; }
            }

            public LocalizedString HighContrastWarningTitle
            {
                get { return _highContrastWarningTitle; }
            }
            
            public LocalizedString LargeFontWarningTitle
            {
                get { return _largeFontWarningTitle; }
            }
            public LocalizedString LargeFontWarningText
            {
                get { return _largeFontWarningText; }
            }
            #endregion
        }

        /// <summary>
        /// Strings grouped for live tiles: two challenge titles plus progress and EyesToGo texts,
        /// each returned unchanged by its getter.
        /// </summary>
        [Serializable]
        public class LiveTileStrings
        {
            [SerializeField]
            private LocalizedString _currentChallengeTitle;
            [SerializeField]
            private LocalizedString _challengeTitle;
            [SerializeField]
            private LocalizedString _progressText;
            [SerializeField]
            private LocalizedString _eyesToGoText;
            
            #region Properties

            public LocalizedString CurrentChallengeTitle
            {
                get { return _currentChallengeTitle; }
            }

            public LocalizedString ChallengeTitle
            {
                get { return _challengeTitle; }
            }

            public LocalizedString ProgressText
            {
                get { return _progressText; }
            }

            public LocalizedString EyesToGoText
            {
                get { return _eyesToGoText; }
            }
            #endregion
        }

        /// <summary>
        /// Confirmation texts. ChangeGameModeAction reads EndlessRunnerCanBeHard and
        /// SwitchingGameModeWillLooseProgress from here.
        /// </summary>
        [Serializable]
        public class WarningStrings
        {
            [SerializeField]
            private LocalizedString _selectLayerWillLooseProgress;
            [SerializeField]
            private LocalizedString _areYouSureYouWantToRestart;
            [SerializeField]
            private LocalizedString _swithcingGameModeWillLooseProgress;
            [SerializeField]
            private LocalizedString _endlessRunnerCanBeHard;

            public LocalizedString SelectLayerWillLooseProgress
            {
                get { return _selectLayerWillLooseProgress; }
            }
            public LocalizedString AreYouSureYouWantToRestart
            {
                get { return _areYouSureYouWantToRestart; }
            }
            /// <summary>
            /// The public name SwitchingGameModeWillLooseProgress reads
            /// _swithcingGameModeWillLooseProgress. Renaming the field to match would lose the
            /// stored text.
            /// </summary>
            public LocalizedString SwitchingGameModeWillLooseProgress
            {
                get { return _swithcingGameModeWillLooseProgress; }
            }
            public LocalizedString EndlessRunnerCanBeHard
            {
                get { return _endlessRunnerCanBeHard; }
            }
        }

        /// <summary>
        /// Strings for ad flows: a no-reward notice, a must-watch notice, a once-a-day limit text
        /// and a thank-you headline.
        /// </summary>
        [Serializable]
        public class AdStrings
        {
            [SerializeField]
            private LocalizedString _noRewardAdText;
            [SerializeField]
            private LocalizedString _adMustBeWatchedText;
            [SerializeField]
            private LocalizedString _watchOnceADay;
            [SerializeField]
            private LocalizedString _thanksForWatchingHeadline;

            public LocalizedString NoRewardAdText
            {
                get { return _noRewardAdText; }
            }
            public LocalizedString AdMustBeWatchedText
            {
                get { return _adMustBeWatchedText; }
            }
            public LocalizedString WatchOnceADay
            {
                get { return _watchOnceADay; }
            }
            public LocalizedString ThanksForWatchingHeadline
            {
                get { return _thanksForWatchingHeadline; }
            }
        }

        /// <summary>
        /// Mixes standalone messages with message and button pairs, such as like, rate, Xbox and
        /// Facebook attach failure, plus toast texts and the two account-merge prompts. Each
        /// property maps to one field.
        /// </summary>
        [Serializable]
        public class InfoMessages
        {
            [SerializeField]
            private LocalizedString _newInGame;
            [SerializeField]
            private LocalizedString _likeOnFacebook;
            [SerializeField]
            private LocalizedString _likeButton;
            [SerializeField]
            private LocalizedString _rateGameMessage;
            [SerializeField]
            private LocalizedString _rateButton;
            [SerializeField]
            private LocalizedString _useXbox;
            [SerializeField]
            private LocalizedString _useXboxButton;
            [SerializeField]
            private LocalizedString _comeBackToastTitle;
            [SerializeField]
            private LocalizedString _comeBackToastText;

            /// <summary>
            /// Welcome-back text sits apart from the toast pair and has its own getter.
            /// </summary>
            [SerializeField]
            private LocalizedString _welcomeBackMessage;

            [SerializeField]
            private LocalizedString _facebookAttachFailedMessage;
            [SerializeField]
            private LocalizedString _facebookAttachFailedOKText;

            /// <summary>
            /// Two account-merge prompts, one for each pairing named. Nothing here chooses between
            /// them; the caller picks the property.
            /// </summary>
            [SerializeField]
            private LocalizedString _mergeFacebookAndGameCenter;
            [SerializeField]
            private LocalizedString _mergeFacebookAndGoogle;

            #region Properties

            public LocalizedString NewInGame
            {
                get { return _newInGame; }
            }
            
            public LocalizedString LikeOnFacebook
            {
                get { return _likeOnFacebook; }
            }

            public LocalizedString LikeButton
            {
                get { return _likeButton; }
            }
            public LocalizedString RateGameMessage
            {
                get { return _rateGameMessage; }
            }
            public LocalizedString RateButton
            {
                get { return _rateButton; }
            }
            public LocalizedString UseXbox
            {
                get { return _useXbox; }
            }
            public LocalizedString UseXboxButton
            {
                get { return _useXboxButton; }
            }
            public LocalizedString ComeBackToastTitle
            {
                get { return _comeBackToastTitle; }
            }
            public LocalizedString ComeBackToastText
            {
                get { return _comeBackToastText; }
            }

            public LocalizedString WelcomeBackMessage
            {
                get { return _welcomeBackMessage; }
            }

            public LocalizedString FacebookAttachFailedMessage
            {
                get { return _facebookAttachFailedMessage; }
            }
            public LocalizedString FacebookAttachFailedOKText
            {
                get { return _facebookAttachFailedOKText; }
            }

            public LocalizedString MergeFacebookAndGameCenter
            {
                get { return _mergeFacebookAndGameCenter; }
            }
            public LocalizedString MergeFacebookAndGoogle
            {
                get { return _mergeFacebookAndGoogle; }
            }
            #endregion
        }
        #endregion
    }
}
