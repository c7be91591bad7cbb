/*
 * Binds a checkbox to music on/off in both directions. Volume change messages and the stored
 * MusicOn flag set the checkbox, and user changes write MusicOn back.
 */
using UnityEngine;
using static ElvaRen.Messages.Fabric.VolumeMessages;
using ElvaRen.Framework;

[RequireComponent(typeof(UIToggle))]
public class MusicToggle : MonoBehaviour 
{
    public UIToggle checkbox;

    void Start()
    {
        MessageSystem.Register<MusicVolumeChanged>(VolumeChanged, gameObject);

        EventDelegate.Add(checkbox.onChange, new EventDelegate.Callback(OnStateChange));
    }

    void VolumeChanged(MusicVolumeChanged message)
    {
        // Any volume above zero counts as on; exactly zero unchecks the box.
        checkbox.value = message.NewVolume > 0f;
    }

    void OnEnable()
    {
        checkbox.value = FabricAudioManager.MusicOn;
    }

    void OnStateChange()
    {
        // UIToggle.current is the toggle that raised onChange.
        FabricAudioManager.MusicOn = UIToggle.current.value;
    }
}
