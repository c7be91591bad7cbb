/*
 * An asset whose name serves as a Fabric event name, with notes and debug flags.
 */
using UnityEngine;

[System.Serializable]
public class FabricEventObject : ScriptableObject
{
    public string author;
    [Multiline]
    public string notes;
    public bool debugPlay;
    public bool CallOnPosted;

    public void OnPosted()
    {
        Debug.Log("Audio event posted " + name);
    }
}
