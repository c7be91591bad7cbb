/*
 * Binds a checkbox to the save game's toast notification flag. The box is read on enable, and each
 * change is written back through the toggle raising onChange.
 */
using UnityEngine;
using static ElvaRen.Messages.Fabric.VolumeMessages;
using ElvaRen.Framework;

[RequireComponent(typeof(UIToggle))]
public class NotificationsToggle : MonoBehaviour 
{
    public UIToggle checkbox;

    void Start()
    {
        EventDelegate.Add(checkbox.onChange, new EventDelegate.Callback(OnStateChange));
    }

    void OnEnable()
    {
        checkbox.value = SessionHandler.Instance.SaveGame.ToasNotificationsEnabled;
    }

    void OnStateChange()
    {
        SessionHandler.Instance.SaveGame.ToasNotificationsEnabled = UIToggle.current.value;
    }
}
