/*
 * Shows one modal dialog at a time from a queue of requests of four kinds: plain info, two-button
 * choice, daily return bonus and egg hatch hammer bonus. Each request message is copied into an
 * InfoMessage and enqueued. The head of the queue is what is displayed, and it stays queued until
 * a button removes it. Pressing a button dequeues the head, runs its callback and closes the
 * panel; the panel's close-end event then shows the next queued entry, if any. Other code opens
 * dialogs only by sending the request messages and learns the answer through the callbacks it
 * passed.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;
using ElvaRen.LevelSections;

namespace ElvaRen.Tentacles2Touch
{
    public class InfoController : MonoBehaviour
    {
        [SerializeField] private AnimatedPanel _panel;
        [SerializeField] private UILabel _messageLabel;

        [SerializeField] private UILabel _okLabelInfo;
        [SerializeField] private UILabel _okLabelChoiceA;
        [SerializeField] private UILabel _okLabelChoiceB;

        [SerializeField] private UIButton _okButtonInfo;
        [SerializeField] private UIButton _okButtonChoiceA;
        [SerializeField] private UIButton _okButtonChoiceB;

        [SerializeField] private GameObject _infoButtons;
        [SerializeField] private GameObject _choiceButtons;

        [SerializeField] private GameObject _normalMode;
        [SerializeField] private GameObject _festiveMode;

        [SerializeField] private UILabel _festiveTitle;
        [SerializeField] private UILabel _festiveText;

        [SerializeField]
        private DailyReturnBonusPanel _dailyReturnPanel;

        [SerializeField]
        private EggHatchHammerPanel _eggHatchHammerPanel;

        /// <summary>
        /// First-in, first-out list of pending dialogs; the front element is the one ShowInfo puts
        /// on screen.
        /// </summary>
        private readonly Queue<InfoMessage> messages = new Queue<InfoMessage>();

        /// <summary>
        /// Flattened form of all four request kinds. Each constructor sets the mode flags, and
        /// ShowInfo picks a layout from them: it checks the daily bonus flag first, then the egg
        /// hammer flag, and otherwise uses the info or choice layout.
        /// </summary>
        private struct InfoMessage
        {
            public readonly LocalizedString Title;
            public readonly LocalizedString Message;
            public readonly LocalizedString ChoiceA;
            public readonly LocalizedString ChoiceB;
            public readonly Action ChoiceACallback;
            public readonly Action ChoiceBCallback;

            public readonly bool FestiveMode;
            public readonly bool DailyReturnBonusMode;
            public readonly bool EggHatchHammerMode;
            public readonly int ReturningDays;

            public readonly ItemTypeEgg Egg;
            public readonly ItemTypeHammer Hammer;

            /// <summary>
            /// Bonus entries have no second choice and no callback, so they show the single info
            /// button and dismissing them only closes the panel.
            /// </summary>
            public InfoMessage(ShowEggHatchHammerBonus message)
            {
                Title = message.Title;
                Message = message.Message;

                ChoiceA = message.ButtonText;
                ChoiceACallback = null;

                FestiveMode = false;

                ChoiceB = null;
                ChoiceBCallback = null;

                DailyReturnBonusMode = false;
                EggHatchHammerMode = true;
                Egg = message.Egg;
                Hammer = message.Hammer;
                ReturningDays = 0;
            }

            public InfoMessage(ShowDailyLoginBonus message)
            {
                Title = message.Title;
                Message = message.Message;

                ChoiceA = message.ButtonText;
                ChoiceACallback = null;

                FestiveMode = false;

                ChoiceB = null;
                ChoiceBCallback = null;

                DailyReturnBonusMode = true;
                EggHatchHammerMode = false;
                ReturningDays = message.ReturningDays;
                Egg = null;
                Hammer = null;
            }

            public InfoMessage(ShowInfoDialouge message)
            {
                Title = message.Title;
                Message = message.Message;

                ChoiceA = message.ButtonText;
                ChoiceACallback = message.Callback;

                FestiveMode = message.IsFestive;

                ChoiceB = null;
                ChoiceBCallback = null;

                DailyReturnBonusMode = false;
                EggHatchHammerMode = false;
                ReturningDays = 0;
                Egg = null;
                Hammer = null;
            }

            public InfoMessage(ShowChoiceDialouge message)
            {
                // Choice dialogs carry no title; FestiveMode is false for them, so ShowInfo never
                // displays a title anyway.
                Title = LocalizedString.Empty;
                Message = message.Message;

                ChoiceA = message.ChoiceA;
                ChoiceB = message.ChoiceB;

                ChoiceACallback = message.ChoiceACallback;
                ChoiceBCallback = message.ChoiceBCallback;

                FestiveMode = false;

                DailyReturnBonusMode = false;
                EggHatchHammerMode = false;
                ReturningDays = 0;
                Egg = null;
                Hammer = null;
            }

            /// <summary>
            /// A choice dialog is recognised only by a non-null second choice. A ShowChoiceDialouge
            /// whose ChoiceB is null is shown with the single info button.
            /// </summary>
            public bool HasChoice
            {
                get { return ChoiceB != null; }
            }
        }

        /// <summary>
        /// Subscribes with this component as owner and wires the three buttons to their handlers.
        /// The close-end handler attached below is what advances the queue after each dismissal.
        /// </summary>
        void Start()
        {
            MessageSystem.Register<ShowInfoDialouge>(QueueInfo, this);

            MessageSystem.Register<ShowChoiceDialouge>(QueueChoice, this);

            MessageSystem.Register<ShowDailyLoginBonus>(QueueLoginBonus, this);

            MessageSystem.Register<ShowEggHatchHammerBonus>(QueueHatchBonus, this);

            EventDelegate.Add(_okButtonInfo.onClick, OkSelected);
            EventDelegate.Add(_okButtonChoiceA.onClick, ChoiceASelected);
            EventDelegate.Add(_okButtonChoiceB.onClick, ChoiceBSelected);

            _panel.CloseImmidiate();

            _panel.CloseEndEvent += OnPanelClosed;

        }

        private void QueueChoice(ShowChoiceDialouge message)
        {
            // ShowInfo re-reads the front of the queue, so a new request does not replace a dialog
            // that is already open; it waits until the earlier entries are dismissed. The current
            // head is simply shown again, with its labels reassigned and Open called once more.
            messages.Enqueue(new InfoMessage(message));
            if (messages.Count > 0)
            {
                ShowInfo();
            }
        }

        private void QueueLoginBonus(ShowDailyLoginBonus message)
        {
            messages.Enqueue(new InfoMessage(message));
            if (messages.Count > 0)
            {
                ShowInfo();
            }
        }

        private void QueueHatchBonus(ShowEggHatchHammerBonus message)
        {
            messages.Enqueue(new InfoMessage(message));
            if (messages.Count > 0)
            {
                ShowInfo();
            }
        }

        private void QueueInfo(ShowInfoDialouge message)
        {
            messages.Enqueue(new InfoMessage(message));
            if (messages.Count > 0)
            {
                ShowInfo();
            }
        }

        private void ShowInfo()
        {
            InfoMessage info = messages.Peek();
            // Bonus layouts hide both the normal and festive content and hand the body to their
            // own panel. Their button text is set here and again below, because HasChoice is false
            // for them.
            if (info.DailyReturnBonusMode)
            {
                _festiveMode.SetActive(false);
                _normalMode.SetActive(false);
                _dailyReturnPanel.gameObject.SetActive(true);
                _eggHatchHammerPanel.gameObject.SetActive(false);
                _okLabelInfo.text = info.ChoiceA.Text;
                // The daily panel receives the number of returning days from the request and runs
                // its own bonus flow.
                _dailyReturnPanel.StartBonusFlow(info.ReturningDays);
            }
            else if (info.EggHatchHammerMode)
            {
                _festiveMode.SetActive(false);
                _normalMode.SetActive(false);
                _dailyReturnPanel.gameObject.SetActive(false);
                _eggHatchHammerPanel.gameObject.SetActive(true);
                _eggHatchHammerPanel.SetHammer(info.Hammer, info.Egg, info.Message);
                _okLabelInfo.text = info.ChoiceA.Text;
            }
            else
            {
                _dailyReturnPanel.gameObject.SetActive(false);
                _eggHatchHammerPanel.gameObject.SetActive(false);

                // Exactly one of the festive and normal sections is active. Festive mode fills
                // both the title and the message, while normal mode fills only the message.
                _festiveMode.SetActive(info.FestiveMode);
                _normalMode.SetActive(!info.FestiveMode);

                if (info.FestiveMode)
                {
                    _festiveTitle.text = info.Title.Text;
                    _festiveText.text = info.Message.Text;
                }
                else
                {
                    _messageLabel.text = info.Message.Text;
                }
            }

            // The info button row and the choice button row are mutually exclusive, selected by
            // HasChoice.
            _infoButtons.SetActive(!info.HasChoice);
            _choiceButtons.SetActive(info.HasChoice);

            if (info.HasChoice)
            {
                _okLabelChoiceA.text = info.ChoiceA.Text;
                _okLabelChoiceB.text = info.ChoiceB.Text;
            }
            else
            {
                _okLabelInfo.text = info.ChoiceA.Text;
            }
            _panel.Open();
        }

        /// <summary>
        /// Behaves the same as ChoiceASelected: both run the head's first callback. The head is
        /// removed before its callback runs, so a dialog queued from inside the callback goes
        /// behind any entries still waiting.
        /// </summary>
        private void OkSelected()
        {
            Action callback = messages.Dequeue().ChoiceACallback;
            if (callback != null) callback();
            _panel.Close();
        }

        private void ChoiceASelected()
        {
            Action callback = messages.Dequeue().ChoiceACallback;
            if (callback != null) callback();
            _panel.Close();
        }

        /// <summary>
        /// Runs the second callback, which can be null, for example when the sender passed no
        /// handler for that button.
        /// </summary>
        private void ChoiceBSelected()
        {
            Action callback = messages.Dequeue().ChoiceBCallback;
            if (callback != null) callback();
            _panel.Close();
        }

        /// <summary>
        /// Handles the panel's close-end event. Opening the next entry here, rather than in the
        /// button handlers, means each dialog finishes closing before the next one opens.
        /// </summary>
        private void OnPanelClosed()
        {
            if (messages.Count > 0)
            {
                ShowInfo();
            }
        }
    }
}
