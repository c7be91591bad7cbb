/*
 * Shows a queue of shopkeeper speech-bubble messages before the pitstop or during the tutorial,
 * one animated panel at a time, and calls a caller-supplied callback when the queue drains.
 * StartTutorialMessages and StartPrePitstopMessages fill _infoQueue with small message objects and
 * open the speech bubble. The bubble's open-end event calls PopFromQueue, which dequeues a
 * message, fills the matching widget and opens its panel. Update times the current panel and
 * closes it after _messageDuration or on player input, and the close-end event pops the next
 * message. When nothing is left, the bubble closes, input listeners are removed and the callback
 * runs; LemmySpawned and ResetSprintFlow messages clear everything.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.InGameInfo;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;
using UnityEngine;


public partial class PrePitstopInfoQueue : MonoBehaviour {

    /// <summary>
    /// Shopkeeper state names sent with ChangeShopKeeperState as each panel opens; the
    /// double-earnings and tier-reward panels reuse the tier-completed state, and generic messages
    /// reuse the new-challenge state.
    /// </summary>
    [SerializeField] private string _challengeCompletedShopkeeperState = "challengeComplete";
    [SerializeField] private string _newChallengeShopkeeperState = "newChallenge";
    [SerializeField] private string _tierCompletedShopkeeperState = "tierComplete";
    [SerializeField] private string _newTierShopkeeperState = "newTier";
    [SerializeField] private string _endlessShopkeeperState = "endless";

    [SerializeField]
    private AnimatedPanel _speechBubblePanel;

    [SerializeField]
    private AnimatedPanel _challengeCompletedPanel;
    [SerializeField]
    private ChallengeWidget _challengeCompletedWidget;
    [SerializeField]
    private AnimatedPanel _newChallengePanel;
    [SerializeField]
    private ChallengeWidget _newChallengeWidget;
    [SerializeField]
    private AnimatedPanel _tierCompletedPanel;
    [SerializeField]
    private SprintTierWidget _tierCompletedWidget;
    [SerializeField]
    private AnimatedPanel _newTierPanel;
    [SerializeField]
    private SprintTierWidget _newTierWidget;
    [SerializeField]
    private AnimatedPanel _treasurePanel;
    [SerializeField]
    private RewardWidget _tierRewardWidget;
    [SerializeField]
    private AnimatedPanel _endlessPanel;
    [SerializeField]
    private AnimatedPanel _genericMessagePanel;
    [SerializeField]
    private GenericMessageWidget _genericMessageWidget;
    [SerializeField]
    private AnimatedPanel _watchAdToDoubleEarnings;
    [SerializeField]
    private WatchAddWidget _watchAddWidget;



    /// <summary>
    /// Seconds a message panel stays up, counted in unscaled time, before Update closes it on its
    /// own.
    /// </summary>
    [SerializeField]
    private float _messageDuration;

    /// <summary>
    /// Panel of the message now shown; while it is null, the next PopFromQueue may dequeue.
    /// </summary>
    private AnimatedPanel _currentMessagePanel;
    /// <summary>
    /// Seconds the current panel has been timed; -1 stops Update from timing it, and is set once a
    /// close has started or during Reset.
    /// </summary>
    private float _currentMessageTime;
    /// <summary>
    /// Set by player input and consumed by Update; cleared whenever a new panel opens, so a tap
    /// meant for one message does not skip the next.
    /// </summary>
    private bool _skipWhenReady;

    private readonly List<IPrePitstopInfo> _infoQueue = new List<IPrePitstopInfo>();

    /// <summary>
    /// Challenge whose completed panel was shown; its reward is applied when the following
    /// new-challenge panel opens.
    /// </summary>
    private BaseChallenge _completedChallenge;

    /// <summary>
    /// Runs once the queue drains; Reset clears it so a reset ends the flow without calling back.
    /// </summary>
    private System.Action messagesDoneCallback;
    /// <summary>
    /// Set in Start; the last started instance wins.
    /// </summary>
    public static PrePitstopInfoQueue instance;
    private void Start()
	{
        instance = this;
        // The first message is popped only after the speech bubble finishes opening.
        _speechBubblePanel.OpenEndEvent += PopFromQueue;
        _speechBubblePanel.CloseImmidiate();

        _challengeCompletedPanel.CloseImmidiate();
        _newChallengePanel.CloseImmidiate();
        _tierCompletedPanel.CloseImmidiate();
        _newTierPanel.CloseImmidiate();
        _treasurePanel.CloseImmidiate();
        _endlessPanel.CloseImmidiate();
        _genericMessagePanel.CloseImmidiate();
	    _watchAdToDoubleEarnings.CloseImmidiate();

        // A spawn or a sprint-flow reset abandons any messages in progress.
        MessageSystem.Register<LemmySpawned>(OnLemmySpawned);
        MessageSystem.Register<ResetSprintFlow>(OnReset);
    }

    private void OnReset(ResetSprintFlow message) {
        Reset();
    }

    private void OnLemmySpawned(LemmySpawned message) {
        Reset();
    }

    /// <summary>
    /// Clears pending messages and, only if a panel is showing, force-closes it and runs
    /// PopFromQueue on the empty queue. That closes the bubble and removes the input listeners
    /// without calling back.
    /// </summary>
    private void Reset() {
        _infoQueue.Clear();
        if(_currentMessagePanel != null) {
            _currentMessageTime = -1;
            // Unhooked first so that OnCloseMessageEnd, which Update may have subscribed, does not
            // pop again after the reset.
            _currentMessagePanel.CloseEndEvent -= OnCloseMessageEnd;
            _currentMessagePanel.CloseImmidiate();
            _currentMessagePanel = null;
            messagesDoneCallback = null;
            PopFromQueue();
        }
    }

    public void StartTutorialMessages(System.Action messagesDoneCallback)
	{
        // From here on any input skips the current message; the finishing branch of PopFromQueue
        // unregisters it.
        MessageSystem.Register<AnyInput>(OnAnyInput, gameObject);
        
        this.messagesDoneCallback = messagesDoneCallback;

        for(int i = 0; i < TweakableData.Instance.tutorialMessages.Length; i++) {
            QueueMessage(new GenericMessage(TweakableData.Instance.tutorialMessages[i]));
        }

        // The tutorial challenge is introduced only if the save does not list it as completed.
        if (!MonoSingleton<SessionHandler>.Instance.SaveGame.completedChallenges.Contains(TweakableData.Instance.tutorialChallenge.challengeID)) { 
            QueueMessage(new NewChallengeInfo(TweakableData.Instance.tutorialChallenge));
        }


        // With messages queued, the bubble's open-end event starts popping them; with none,
        // PopFromQueue goes straight to its finishing branch and the callback runs at once.
        if (_infoQueue.Count > 0) {
            _speechBubblePanel.Open();
        } else {
            PopFromQueue();
        }
	}

    /// <summary>
    /// Listens only between StartPrePitstopMessages and the queue draining, and appends a completed
    /// challenge and its successor behind whatever is already queued.
    /// </summary>
    private void ChallengeCompletedDuringPrepitstop(ChallengeCompletedInfo message) {
        var completedChallenge = message.challenge;
        if (completedChallenge != null) {
            QueueMessage(new CompletedChallengeInfo(completedChallenge));
            var newChallenge = MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.GetNextChallenge(completedChallenge.superCategory, completedChallenge.subCategory);
            if (newChallenge == null) {
                Debug.LogError("THE NEW CHALLENGE IS NULL!!");
            }
            // Queued even when null; OpenNewChallengePanel then opens the panel without updating
            // its widget.
            QueueMessage(new NewChallengeInfo(newChallenge));
        }
    }

    public void StartPrePitstopMessages(System.Action messagesDoneCallback)
    {
        MessageSystem.Register<AnyInput>(OnAnyInput, gameObject);
        // Challenges completed during pre-pitstop arrive through ChallengeCompletedInfo, while
        // building the queue itself is left to the CompletePrepitstopFlowCreation handler.
        MonoSingleton<SessionHandler>.Instance.BeforePrePitstop();

        this.messagesDoneCallback = messagesDoneCallback;
        MessageSystem.Register<ChallengeCompletedInfo>(ChallengeCompletedDuringPrepitstop, this);
        MessageSystem.Register<CompletePrepitstopFlowCreation>(OnCompletePrepitstopFlowCreation, gameObject);
        MessageSystem.Send(new CompletePrepitstopFlowCreation());
    }

    private void OnCompletePrepitstopFlowCreation(CompletePrepitstopFlowCreation message) {
        // Unregisters itself so the queue is built once per start.
        MessageSystem.UnRegister<CompletePrepitstopFlowCreation>(OnCompletePrepitstopFlowCreation);
        
        // Queue order: completed tier, its reward (only the first time that tier is reached), the
        // next tier, endless-mode info, completed challenge with its successor, then the
        // double-earnings offer.
        if (SessionHandler.GameSession.NewTierReached) {
            QueueMessage(new CompletedTierInfo(SprintTier.CurrentTier));
            if (SessionHandler.GameSession.FirstTimeNewTierReached) {
                QueueMessage(new CompletedTierReward(SprintTier.CurrentTier));
            }
            QueueMessage(new NewTierInfo(SprintTier.CurrentTier.NextTier()));
        }

        // Endless-mode info appears only at the first pitstop of an endless run, while the pitstop
        // counter is still 0.
        if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.EndlessRunner && SessionHandler.GameSession.PitstopsThisRunCounter == 0) {
            QueueMessage(new EndlessModeInfo());
        }
         
        var completedChallenge = MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.GetCompletedChallenge();
        if (completedChallenge != null) {
            QueueMessage(new CompletedChallengeInfo(completedChallenge));
            var newChallenge = MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.GetNextChallenge(completedChallenge.superCategory, completedChallenge.subCategory);
            if (newChallenge == null) {
                Debug.LogError("THE NEW CHALLENGE IS NULL!!");
            }
            QueueMessage(new NewChallengeInfo(newChallenge));
        }

        // Unity's float Random.Range includes both ends, so a chance of 100 always passes and a
        // chance of 25 passes on about a quarter of rolls.
        bool offerSponsoredRun = Random.Range(0f, 100f) <= TweakableData.Instance.PercentageChanceForSponsoredRun;
        // The offer also needs fewer than two queued messages, enough gold at the last cash-in and
        // a ready rewarded ad; a completed challenge alone queues two messages, which already
        // rules the offer out.
        if (offerSponsoredRun && _infoQueue.Count < 2 && SessionHandler.SprintSession.GoldAtLastCashIn >= TweakableData.Instance.MinimumGoldToWatchAd && MonoSingleton<AdHandler>.Instance.IsRewardedAdReady) {
            QueueMessage(new DoubleEarningsInfo(SessionHandler.SprintSession));
        } else {
            // Without the offer, SprintDoubleEarning is sent right away with the sprint gold and
            // 0.
            MessageSystem.Send(new SprintDoubleEarning(SessionHandler.SprintSession.Gold,0));
        }

        if (_infoQueue.Count > 0) {
            _speechBubblePanel.Open();
        } else {
            PopFromQueue();
        }
    }

    private void OnAnyInput(AnyInput message)
    {
        // Input is ignored while time is stopped.
        if (!TimeUtils.IsTimeStopped)
        {
            SkipToNext();
        }
    }

    /// <summary>
    /// Only requests the skip, which Update then carries out. The panel's collider stays disabled
    /// until OnCloseMessageEnd or PopFromQueue enables it again.
    /// </summary>
    private void SkipToNext() {
        _skipWhenReady = true;
        if(_currentMessagePanel != null && _currentMessagePanel.GetComponent<Collider>() != null) {
            _currentMessagePanel.GetComponent<Collider>().enabled = false;
        }
    }

    private void Update()
    {
        // A panel closes once its time exceeds _messageDuration, or after a skip request once it
        // is fully open or has been up more than 1.2 s. For example, with a duration of 5, a tap
        // at 0.3 s during the opening animation closes it when opening ends or at 1.2 s, whichever
        // comes first.
        if (_currentMessagePanel != null && _currentMessageTime != -1)
        {
            _currentMessageTime += TimeUtils.deltaTimeIgnoreTimescale;
            if (_currentMessageTime > _messageDuration || (_skipWhenReady && (_currentMessagePanel.IsOpen || _currentMessageTime > 1.2f)))
            {
                // -1 stops further timing while the close animation runs; OnCloseMessageEnd pops
                // the next message when it ends.
                _currentMessageTime = -1;
                _currentMessagePanel.CloseEndEvent += OnCloseMessageEnd;
                _currentMessagePanel.Close();
                _skipWhenReady = false;
            }
        }
    }

    private void OnCloseMessageEnd()
    {
        if (_currentMessagePanel != null)
        {
            // Update subscribes this handler on every close, so it is removed here to keep
            // handlers from stacking on a reused panel.
            _currentMessagePanel.CloseEndEvent -= OnCloseMessageEnd;
            if(_currentMessagePanel.GetComponent<Collider>() != null) {
                _currentMessagePanel.GetComponent<Collider>().enabled = true;
            }
            _currentMessagePanel = null;
            // if _currentMessagePanel == null then we skip to next
        }
        PopFromQueue();     
    }


    private void QueueMessage(IPrePitstopInfo infoMessage)
    {
        _infoQueue.Add(infoMessage);
    }

    private void PopFromQueue() {
        // Each branch below sets _currentMessagePanel through OpenNewMessagePanel. A
        // CompletedTierReward whose tier has no reward opens no panel, so the queue moves straight
        // on to the next message.
        if(_infoQueue.Count > 0 && _currentMessagePanel == null) {
            // Messages leave in the order they were queued.
            var nextMessage = _infoQueue[0];
            _infoQueue.RemoveAt(0);


            // The type tests are independent, but each queued object is one of the concrete
            // message types, so at most one branch runs.
            if (nextMessage is DoubleEarningsInfo) {
                OpenDoubleYourEarningsPanel();
            }

            if (nextMessage is CompletedChallengeInfo) {
                OpenChallengeCompletedPanel((nextMessage as CompletedChallengeInfo).challenge);
            }
            if(nextMessage is NewChallengeInfo) {
                OpenNewChallengePanel((nextMessage as NewChallengeInfo).challenge);
            }
            if(nextMessage is CompletedTierInfo) {
                OpenTierCompletedPanel((nextMessage as CompletedTierInfo).tier);
            }
            if(nextMessage is CompletedTierReward) {
                OpenTierRewardPanel((nextMessage as CompletedTierReward).tier);
            }
            if(nextMessage is NewTierInfo) {
                OpenNewTierPanel((nextMessage as NewTierInfo).tier);
            }
            if(nextMessage is GenericMessage) {
                OpenGenericMessagePanel((nextMessage as GenericMessage).message);
            }
            if (nextMessage is EndlessModeInfo) {
                OpenEndlessInfoPanel(nextMessage as EndlessModeInfo);
            }

            // If nothing opened, the next message is tried at once; otherwise the new panel's
            // collider is enabled so it can take input.
            if(_currentMessagePanel == null) {
                PopFromQueue();
            } else if(_currentMessagePanel.GetComponent<Collider>() != null) {
                _currentMessagePanel.GetComponent<Collider>().enabled = true;
            }
        } else {
            // Reached when the queue is empty or a panel is still current: the bubble closes, both
            // listeners are removed, and the callback runs if one is set.
            _speechBubblePanel.Close();
            MessageSystem.UnRegister<AnyInput>(OnAnyInput);
            MessageSystem.UnRegister<ChallengeCompletedInfo>(ChallengeCompletedDuringPrepitstop);
            if(messagesDoneCallback != null) { 
                messagesDoneCallback();
            }
        }
    }

    private void OpenChallengeCompletedPanel(BaseChallenge completedChallenge) {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_challengeCompletedShopkeeperState));
        _completedChallenge = completedChallenge;
        _challengeCompletedWidget.UpdateWidget(completedChallenge);
        OpenNewMessagePanel(_challengeCompletedPanel);
    }

    private void OpenNewChallengePanel(BaseChallenge newChallenge) {
        // Pays out the challenge stored by OpenChallengeCompletedPanel once and then forgets it,
        // so the reward lands when its successor is shown.
        if(_completedChallenge != null) {
            _completedChallenge.reward.ApplyReward(_completedChallenge.challengeID);
            _completedChallenge = null;
        }
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_newChallengeShopkeeperState));
        if (newChallenge != null) {
            // Starts the successor challenge, or gets it if it has already started, before the
            // widget shows it.
            MonoRSCSingleton<ChallengeHandler, ChallengeHandler.Creator>.Instance.StartOrGetChallenge(newChallenge.challengeID);
            _newChallengeWidget.UpdateWidget(newChallenge);
        }
        OpenNewMessagePanel(_newChallengePanel);
    }

    private void OpenTierCompletedPanel(SprintTier completedTier) {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_tierCompletedShopkeeperState));
        _tierCompletedWidget.UpdateWidget(completedTier);
        OpenNewMessagePanel(_tierCompletedPanel);
    }

    private void OpenDoubleYourEarningsPanel() {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_tierCompletedShopkeeperState)); 
        // Taps cannot skip the ad offer. Input comes back when the widget reports the user is
        // done, and the simulated input then skips to the next message.
        MessageSystem.UnRegister<AnyInput>(OnAnyInput);

        _watchAddWidget.UpdateWidget();
        _watchAddWidget.OnUserMessageDone += (bool succes) => {
            MessageSystem.Register<AnyInput>(OnAnyInput);
            OnAnyInput(new AnyInput());
        };
        OpenNewMessagePanel(_watchAdToDoubleEarnings);

    }

    private void OpenTierRewardPanel(SprintTier completedTier) {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_tierCompletedShopkeeperState));
        // The reward is generated before the widget shows it, and applied with the tag
        // CompletedTier after the panel opens; a tier without a reward only logs an error.
        if (completedTier.CompletionReward != null) {
            completedTier.CompletionReward.GenerateReward();
            _tierRewardWidget.UpdateWidget(completedTier.CompletionReward);
            OpenNewMessagePanel(_treasurePanel);
            completedTier.CompletionReward.ApplyReward("CompletedTier");
        } else {
            Debug.LogError("Missing Reward for Tier Completion: #" + completedTier.TierNumber);
        }
    }

    private void OpenEndlessInfoPanel(EndlessModeInfo message) {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_endlessShopkeeperState));
        OpenNewMessagePanel(_endlessPanel);
    }

    private void OpenNewTierPanel(SprintTier completedTier) {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_newTierShopkeeperState));
        // Releases the shown tier before announcing NewTierReached with the current tier; the
        // widget shows the tier passed in, which was queued as the current tier's NextTier.
        SprintTier.ReleaseShownTier();
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LevelMessages.NewTierReached(SprintTier.CurrentTier));
        _newTierWidget.UpdateWidget(completedTier);
        OpenNewMessagePanel(_newTierPanel);
    }

    private void OpenGenericMessagePanel(ElvaRen.Framework.Localization.LocalizedString message) {
        MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.ChangeShopKeeperState(_newChallengeShopkeeperState));
        _genericMessageWidget.UpdateWidget(message);
        OpenNewMessagePanel(_genericMessagePanel);
    }

    private void OpenNewMessagePanel(AnimatedPanel panel) {
        // Arms Update: timing restarts from 0 and any earlier skip request is dropped.
        _skipWhenReady = false;
        _currentMessagePanel = panel;
        _currentMessageTime = 0;
        panel.Open();
    }

    // message objects

    private abstract class IPrePitstopInfo { }

    /// <summary>
    /// Message objects carry only what their panel needs, and PopFromQueue picks the panel by their
    /// concrete type.
    /// </summary>
    private class NewChallengeInfo : IPrePitstopInfo {
        public readonly BaseChallenge challenge;
        public NewChallengeInfo(BaseChallenge challenge) {
            this.challenge = challenge;
        }
    }

    private class DoubleEarningsInfo : IPrePitstopInfo {
        public readonly SprintSession session;
        public DoubleEarningsInfo(SprintSession session) {
            this.session = session;
        }
    }

    private class CompletedChallengeInfo : IPrePitstopInfo {
        public readonly BaseChallenge challenge;
        public CompletedChallengeInfo(BaseChallenge challenge) {
            this.challenge = challenge;
        }
    }

    private class NewTierInfo : IPrePitstopInfo {
        public readonly SprintTier tier;
        public NewTierInfo(SprintTier tier) {
            this.tier = tier;
        }
    }

    private class CompletedTierInfo : IPrePitstopInfo {
        public readonly SprintTier tier;
        public CompletedTierInfo(SprintTier tier) {
            this.tier = tier;
        }
    }

    private class CompletedTierReward : IPrePitstopInfo {
        public readonly SprintTier tier;
        public CompletedTierReward(SprintTier tier) {
            this.tier = tier;
        }
    }

    private class EndlessModeInfo : IPrePitstopInfo {
        public EndlessModeInfo() {
        }
    }

    private class GenericMessage : IPrePitstopInfo {
        public readonly ElvaRen.Framework.Localization.LocalizedString message;
        public GenericMessage(ElvaRen.Framework.Localization.LocalizedString message) {
            this.message = message;
        }
    }
}
