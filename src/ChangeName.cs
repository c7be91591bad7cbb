/*
 * Shows the connected player's name in a child label when a connection-succeeded message arrives.
 * Clicking opens the on-screen keyboard, pre-filled with the current name.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Framework;



public class ChangeName : MonoBehaviour 
{

    UILabel nameLabel;
    TouchScreenKeyboard keyboard;
    
    void Start()
    {
        // Takes the first UILabel found on this object or its children.
        nameLabel = base.GetComponentInChildren<UILabel>();
        MessageSystem.Register<ConnectionSucceeded>(ConnectionSuccessful, gameObject);
    }

    void ConnectionSuccessful( ConnectionSucceeded signal )
    {
        nameLabel.text = signal.Me.Name;
    }

    void OnClick( )
    {
        keyboard = TouchScreenKeyboard.Open( nameLabel.text );
    }

    void Update()
    {
        if( keyboard != null && keyboard.done )
        {
        }
    }
}
