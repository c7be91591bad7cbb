/*
 * Each time the panel finishes opening, the configured hint is sent as a priority-zero pitstop
 * message for the hint queue.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;
using InPitstopMessage = ElvaRen.Messages.Tentacles2Touch.InPitstopInfo.InPitstopMessage;

public class OpenPanelHints : MonoBehaviour 
{
    public AnimatedPanel panel;
    public ShopkeeperMessage hint;

    void Awake()
    {
        panel.OpenEndEvent += new Action(Panel_OpenEndEvent);
    }

    void Panel_OpenEndEvent()
    {
        MessageSystem.Send(new InPitstopMessage(hint));
    }
}
