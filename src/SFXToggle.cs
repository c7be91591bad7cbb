/*
 * Binds a toggle to the sound-effects switch: enabling reads the current setting, user changes
 * write it back, and volume messages turn the toggle on for any volume above zero.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Fabric.VolumeMessages;
using UnityEngine;

[RequireComponent (typeof(UIToggle))]
public class SFXToggle : MonoBehaviour {
  public UIToggle checkbox;
  
  void Start(){
    MessageSystem.Register<SoundVolumeChanged>(VolumeChanged, gameObject);
    EventDelegate.Add(checkbox.onChange, OnStateChange);
  }
  
  void VolumeChanged(SoundVolumeChanged message)
  {
    checkbox.value = (message.NewVolume > 0);
  }
  
  void OnEnable() {
    checkbox.value = FabricAudioManager.SfxOn;
  }

  void OnStateChange(){
    FabricAudioManager.SfxOn = UIToggle.current.value;
  }
}
