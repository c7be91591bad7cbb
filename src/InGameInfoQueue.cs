/*
 * Shows one in-game info panel at a time, in arrival order. Each handler appends its message to a
 * list and then tries to pop the queue, which opens a panel only when none is showing. Update
 * counts unscaled time on the open panel and closes it once the duration passes. The close-end
 * callback clears the current panel and pops the next message. Item pickups may turn into an
 * egg–hammer match message, and spawning Lemmy drops the panel that is showing and everything
 * still queued.
 */
using UnityEngine;
using System.Collections.Generic;

using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.InGameInfo;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class InGameInfoQueue : MonoBehaviour {
	[SerializeField]
	private UICachedPanel _challengeCompletedPanel;
	
	[SerializeField]
	private ChallengeWidget _challengeCompletedWidget;
	
	[SerializeField]
	private UICachedPanel _currentChallengePanel;
	
	[SerializeField]
	private ChallengeWidget _currentChallengeWidget;
	
	[SerializeField]
	private UICachedPanel _tombstonePanel;
	
	[SerializeField]
	private TombstoneWidget _tombstoneWidget;

	[SerializeField]
	private UICachedPanel _eggHammerMatchPanel;
	
	[SerializeField]
	private EggHammerMatchWidget _eggHammerMatchWidget;

	[SerializeField]
	private UICachedPanel _allreadyOwnPanel;
	
	[SerializeField]
	private AllreadyOwnWidget _allreadyOwnWidget;

	[SerializeField]
	private UICachedPanel _pickedUpItemPanel;
	
	[SerializeField]
	private AllreadyOwnWidget _pickedUpItemWidget;
	
	[SerializeField]
	private UICachedPanel _reviveTokenPanel;
	
	[SerializeField]
	private AllreadyOwnWidget _reviveTokenWidget;
	
	[SerializeField]
	private UICachedPanel _dailyDoublePanel;
	
	[SerializeField]
	private UILocalizeLabel _dailyDoubleLabel;

	/// <summary>
	/// The number of seconds a panel stays open before Update starts closing it.
	/// </summary>
	[SerializeField]
	private float _messageDuration;
	private UICachedPanel _currentMessagePanel;

	/// <summary>
	/// This holds -1 while no countdown is running, which makes Update skip the panel.
	/// OpenNewMessagePanel resets it to 0.
	/// </summary>
	private float _currentMessageTime;
	
	/// <summary>
	/// Messages are stored as the base Message type, so PopFromQueue works out the concrete type
	/// with is checks.
	/// </summary>
	private	List<ElvaRen.Framework.Message>	_infoQueue = new List<ElvaRen.Framework.Message> 	();

	// Use this for initialization
	private void Start () {
		MessageSystem.Register<ChallengeCompletedInfo>(OnChallengeCompletedInfo, gameObject);
		MessageSystem.Register<TombstoneInfo>(OnTombstoneInfo, gameObject);
		MessageSystem.Register<EggHammerMatchInfo>(OnEggHammerMatchInfo, gameObject);
		MessageSystem.Register<AllreadyOwnInfo>(OnAllreadyOwnInfo, gameObject);
		MessageSystem.Register<PickedUpItemInfo>(OnItemPickup, gameObject);
		MessageSystem.Register<CurrentChallengeInfo>(OnCurrentChallengeInfo, gameObject);
		MessageSystem.Register<ExitFirstPitStop>(OnExitFirstPitstop, gameObject);
		MessageSystem.Register<ExitPitStop>(OnExitPitstop, gameObject);
		MessageSystem.Register<LemmySpawned>(OnLemmySpawned, gameObject);
		
		if(_dailyDoubleLabel)
		{
			// The multiplier is turned into a percentage bonus; for example, 1.5 becomes
			// (1.5-1)*100 = 50.
			_dailyDoubleLabel.SetFormatStrings((TweakableData.Instance.DailyMultiplier-1f)*100f + "");
		}
	}

	private void Update()
    {
        // Both conditions are needed: with no panel there is nothing to time, and -1 means a close
        // is already in progress.
        if (_currentMessagePanel != null && _currentMessageTime != -1)
        {
            _currentMessageTime += TimeUtils.deltaTimeIgnoreTimescale;

            if (_currentMessageTime > _messageDuration)
            {
                // The timer is set to -1 before closing so the next frames do not subscribe and
                // call Close again while the panel animates out.
                _currentMessageTime = -1;
                // The handler is subscribed only for this close, and OnCloseMessageEnd removes it
                // again. Without that removal, later closes of the same cached panel would invoke
                // it more than once.
                _currentMessagePanel.CloseEndEvent += OnCloseMessageEnd;
                _currentMessagePanel.Close();
            }
        }
    }

	/// <summary>
	/// Nothing changes unless a panel is open, and in that case both the panel and the whole
	/// backlog are discarded.
	/// </summary>
	private void OnLemmySpawned(LemmySpawned message)
	{
		if(_currentMessagePanel != null && _currentMessagePanel.IsOpen)
		{
			_currentMessageTime = -1;
			// The handler is removed before CloseImmidiate so an immediate close cannot pop the
			// next queued message.
			_currentMessagePanel.CloseEndEvent -= OnCloseMessageEnd;
		    _currentMessagePanel.CloseImmidiate();
			_currentMessagePanel = null;
			_infoQueue.Clear();
		}
	}
	
	private void OnCloseMessageEnd()
	{
		// This check guards against the case where OnLemmySpawned has already cleared the panel.
		if(_currentMessagePanel != null)
		{
			_currentMessagePanel.CloseEndEvent -= OnCloseMessageEnd;
			_currentMessagePanel = null;
		}
		
		PopFromQueue();
	}
	
	private void QueueMessage(ElvaRen.Framework.Message infoMessage)
	{
		_infoQueue.Add(infoMessage);
	}

	private void PopFromQueue()
	{
		// Popping is skipped while a panel is showing. The message then waits until
		// OnCloseMessageEnd pops it.
		if(_infoQueue.Count > 0 && _currentMessagePanel == null)
		{
			var infoMessage = _infoQueue[0];
			_infoQueue.RemoveAt(0);
			
			// Each message is exactly one of these struct types, so only one of the checks below
			// opens a panel.
			if(infoMessage is ChallengeCompletedInfo) OpenChallengeCompletedPanel(((ChallengeCompletedInfo)infoMessage).challenge);
			if(infoMessage is TombstoneInfo) OpenTombstonePanel(((TombstoneInfo)infoMessage).tombstone);
			if(infoMessage is AllreadyOwnInfo) OpenAllreadyOwnPanel(((AllreadyOwnInfo)infoMessage).itemKey);
			if(infoMessage is EggHammerMatchInfo) OpenEggHammerMatchPanel(((EggHammerMatchInfo)infoMessage).eggItem, ((EggHammerMatchInfo)infoMessage).hammerItem);
			if(infoMessage is PickedUpItemInfo) OpenPickedUpItemPanel(((PickedUpItemInfo)infoMessage).itemKey);
			if(infoMessage is CurrentChallengeInfo) OpenCurrentChallengePanel(((CurrentChallengeInfo)infoMessage).challenge);
		}
	}

	/// <summary>
	/// Both pitstop exits send a CurrentChallengeInfo rather than queuing it, so it reaches the
	/// queue through the handler registered in Start.
	/// </summary>
	private void OnExitPitstop(ExitPitStop message)
	{
		if(ChallengeHandler.Instance.activeChallenge != null)
			MessageSystem.Send(new CurrentChallengeInfo(ChallengeHandler.Instance.activeChallenge), null);
	}

	private void OnExitFirstPitstop(ExitFirstPitStop message)
	{
		if(ChallengeHandler.Instance.activeChallenge != null)
			MessageSystem.Send(new CurrentChallengeInfo(ChallengeHandler.Instance.activeChallenge), null);
	}

	private void OnCurrentChallengeInfo(CurrentChallengeInfo message)
	{
		QueueMessage(message);
		PopFromQueue();
	}
	
	private void OnChallengeCompletedInfo(ChallengeCompletedInfo message)
	{
		QueueMessage(message);
		PopFromQueue();
	}
	
	private void OnTombstoneInfo(TombstoneInfo message)
	{
		QueueMessage(message);
		PopFromQueue();
	}

	private void OnEggHammerMatchInfo(EggHammerMatchInfo message)
	{
		QueueMessage(message);
		PopFromQueue();
	}

	/// <summary>
	/// If the player already owns the matching half of an egg–hammer pair, a match message is sent
	/// instead of the pickup message. The check works whether the picked-up item is the egg or the
	/// hammer.
	/// </summary>
	private void OnItemPickup(PickedUpItemInfo message)
	{
		//Check if we should give a different (match) info message.
		var eggItem = ItemLibrary.Item<ItemTypeEgg>(message.itemKey);
		
		if(eggItem == null)
		{
			var hammerItem = ItemLibrary.Item<ItemTypeHammer>(message.itemKey);
			
			if(hammerItem != null && IdentityHandler.Vault.Has(hammerItem.EggKey))
			{
				eggItem = ItemLibrary.Item<ItemTypeEgg>(hammerItem.EggKey);
				
				if(eggItem != null)
				{
					MessageSystem.Send(new EggHammerMatchInfo(eggItem, hammerItem), null);
					// Returning here keeps the plain pickup message from being queued alongside
					// the match message.
					return;
				}
			}
		}
		else if(IdentityHandler.Vault.Has(eggItem.HammerKey))
		{
			var hammerItem = ItemLibrary.Item<ItemTypeHammer>(eggItem.HammerKey);
			
			if(hammerItem != null)
			{
				MessageSystem.Send(new EggHammerMatchInfo(eggItem, hammerItem), null);
				return;
			}
		}
		
		//No match so give default info message.
		QueueMessage(message);
		PopFromQueue();
	}

	private void OnAllreadyOwnInfo(AllreadyOwnInfo message)
	{
		QueueMessage(message);
		PopFromQueue();
	}

	private void OpenChallengeCompletedPanel(BaseChallenge completedChallenge)
	{
		_challengeCompletedWidget.UpdateWidget(completedChallenge);
		OpenNewMessagePanel(_challengeCompletedPanel);
	}

	private void OpenTombstonePanel(Tombstone tombstone)
	{
		_tombstoneWidget.UpdateWidget(tombstone);
		OpenNewMessagePanel(_tombstonePanel);
	}

	private void OpenAllreadyOwnPanel(string itemKey)
	{
		_allreadyOwnWidget.UpdateWidget(itemKey);
		OpenNewMessagePanel(_allreadyOwnPanel);
	}

	private void OpenCurrentChallengePanel(BaseChallenge challenge)
	{
		_currentChallengeWidget.UpdateWidget(challenge);
		OpenNewMessagePanel(_currentChallengePanel);
	}

	private void OpenPickedUpItemPanel(string itemKey)
	{
		// The revive token shares the pickup message but gets its own panel and widget, chosen by
		// comparing keys.
		if(itemKey == ItemLibrary.Instance.ReviveToken.BrainCloudKey)
		{
			_reviveTokenWidget.UpdateWidget(itemKey);
			OpenNewMessagePanel(_reviveTokenPanel);
		}
		else
		{
			_pickedUpItemWidget.UpdateWidget(itemKey);
			OpenNewMessagePanel(_pickedUpItemPanel);
		}
	}

	private void OpenEggHammerMatchPanel(ItemTypeEgg eggItem, ItemTypeHammer hammer)
	{
		_eggHammerMatchWidget.UpdateWidget(eggItem, hammer);
		OpenNewMessagePanel(_eggHammerMatchPanel);
	}
	
	/// <summary>
	/// Every panel opens through this method, so the current panel and its timer are always set
	/// together.
	/// </summary>
	private void OpenNewMessagePanel(UICachedPanel panel)
	{
		_currentMessagePanel = panel;
		_currentMessageTime = 0f;
		panel.Open();
	}
}
