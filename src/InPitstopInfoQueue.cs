/*
 * Shows shopkeeper hints one at a time in a speech bubble. Incoming messages join a list, and the
 * head of the list is shown next. Update counts a timer down and closes the bubble at zero. When
 * the bubble finishes closing, its close-end event pops the next entry. Entering the shop queues
 * the next ordered tip if the list is empty, and leaving the pitstop empties the list.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using InPitstopMessage = ElvaRen.Messages.Tentacles2Touch.InPitstopInfo.InPitstopMessage;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

public class InPitstopInfoQueue : MonoBehaviour 
{
   

    [SerializeField]
    UICachedPanel _speechbubble;
    [SerializeField]
    UILabel _messageText;
    [SerializeField]
    float _messageDuration;

    /// <summary>
    /// Seconds left for the current bubble. PopFromQueue opens a new message only when this is zero
    /// or below.
    /// </summary>
    private float _currentMessageTimeLeft = 0;

    private List<InPitstopMessage> _enterShopQueue = new List<InPitstopMessage>();

    private void Awake()
    {
        MessageSystem.Register<UIMessages.OnShopShuffleDone>(OnShopShuffleDone);
        MessageSystem.Register<UIMessages.OnEnterPitstopMainMenu>(EnterPitstopMainMenu);

        MessageSystem.Register<InPitstopMessage>(OnNewInfoMessage);
        MessageSystem.Register<ExitPitStop>(OnExitPitstop);
        MessageSystem.Register<ExitFirstPitStop>(OnExitFirstPitStop);

        // Once the bubble has finished closing, the next queued message gets its turn.
        _speechbubble.CloseEndEvent += OnCloseMessageEnd; 
    }

    void OnDisable()
    {
        _speechbubble.gameObject.SetActive(false);
    }

    void OnExitPitstop(ExitPitStop message)
    {
        CloseAndClearQueue();
    }

    void OnExitFirstPitStop(ExitFirstPitStop message)
    {
        CloseAndClearQueue();
    }

    void CloseAndClearQueue()
    {
        _enterShopQueue.Clear();
        _speechbubble.Close();
        // Zeroing the timer lets the next message open at once.
        _currentMessageTimeLeft = 0;
    }

    void EnterPitstopMainMenu(UIMessages.OnEnterPitstopMainMenu message)
    {
        PopFromQueue(false);
        _enterShopQueue.Clear();
    }


    void OnShopShuffleDone(UIMessages.OnShopShuffleDone message)
    {
        if (_enterShopQueue.Count == 0)
            AddNextTip();

        if (_enterShopQueue.Count == 0)
            return;

        PopFromQueue(true);
    }

    void AddNextTip()
    {
        // Is there any new tips?
        if (SessionHandler.Instance.SaveGame.CurrentTip < TweakableData.Instance.inPitstopTipsInOrderMessages.Length)
        {
            OnNewInfoMessage(new InPitstopMessage(TweakableData.Instance.inPitstopTipsInOrderMessages[SessionHandler.Instance.SaveGame.CurrentTip]));
            SessionHandler.Instance.SaveGame.CurrentTip++;
        }
    }

    void Update()
    {
        _currentMessageTimeLeft -= TimeUtils.deltaTimeIgnoreTimescale;

        if (_currentMessageTimeLeft <= 0)
            _speechbubble.Close();
    }

    private void OnCloseMessageEnd()
    {
        PopFromQueue(false);
    }

    void OnNewInfoMessage(InPitstopMessage infoMessage)
    {
        // Only the head is checked. A higher-priority message removes it and is then appended at
        // the end: with queue [A(0), B(0)], a new C(1) gives [B, C].
        if (_enterShopQueue.Count > 0)
            if (infoMessage.Priority > _enterShopQueue[0].Priority)
                _enterShopQueue.RemoveAt(0);

        _enterShopQueue.Add(infoMessage);

        if (infoMessage.Message.PopImmediatly)
            PopFromQueue(false);
    }

    void PopFromQueue(bool inShop)
    {
        if (_enterShopQueue.Count > 0 && _currentMessageTimeLeft <= 0)
        {
            var msg = _enterShopQueue[0];

            // Inside the shop, a head not marked ShowInShop stays queued and blocks the messages
            // behind it.
            if (inShop && !msg.Message.ShowInShop)
                return;

            _enterShopQueue.RemoveAt(0);
            _messageText.text = msg.Message.Message.Text;

            // An empty reaction falls back to the "talk" state.
            MessageSystem.Send(new ChangeShopKeeperState(string.IsNullOrEmpty(msg.Message.ShopkeeperReaction) ? "talk" : msg.Message.ShopkeeperReaction));
            OpenNewMessagePanel(_speechbubble);
            
            if(msg.Message.HighlightUIReference != null)
                HighlightUIElement.StartHighlight(msg.Message.HighlightUIReference, _messageDuration);
        }
    }

    void OpenNewMessagePanel(UICachedPanel panel)
    {
        _currentMessageTimeLeft = _messageDuration;
        panel.Open();
    }
}
