using UnityEngine;

/// <summary>
/// Add this component to size the SphereCollider of an "AudioReverbZone" to the zone's min distance.
/// </summary>
[RequireComponent(typeof(AudioReverbZone))]
[RequireComponent(typeof(SphereCollider))]
public class AudioReverbZoneTrigger : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        ((SphereCollider)GetComponent<Collider>()).radius = GetComponent<AudioReverbZone>().minDistance;
    }
    
}
