/*
 * Holds the scene's main camera path in a single instance. Awake keeps the first instance and
 * destroys the game object of any later one. SetNewMainPath destroys the previous replacement
 * path, never the default one. It then subscribes to the new path's destroy event and sends a
 * reset message. When that path is destroyed, the main path falls back to the default and another
 * reset is sent.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

/// <summary>
/// Script used for storing main path to be shared between CameraPathFollower and other scripts.
/// </summary>
public class CameraPathHandler : MonoBehaviour 
{
    private static CameraPathHandler _instance;
    
	[SerializeField]
    private CurveNodePath defaultPath;
    public CurveNodePath MainPath{ get; private set; }
    
    public static bool IsLoaded{ get { return _instance != null; } }
    
    public static CameraPathHandler Instance
    {
        get
        {
            if(!_instance) 
            {
                Debug.LogError("Trying to acces CameraPathHandler before awake, or outside level");
                return null;
            }
            
            return _instance;
        }
    }
	
	void Awake () 
    {
        if(_instance)
        {
			Debug.LogError("Two instances of CameraPathHandler in level. THIS IS VERY BAD!!! Destroying this one now.");
            Destroy(gameObject);
			return;
        }
        
        _instance = this;
        
        MainPath = defaultPath;
	}
    
    private void OnDestroyed()
    {
        MainPath = defaultPath;
        
        MessageSystem.Send(new OnMainPathReset());
    }
    
    public void SetNewMainPath(CurveNodePath newPath)
    {   
        if(MainPath != null && MainPath != defaultPath)
        {
            MainPath.OnDestroyed -= OnDestroyed;
            Destroy(MainPath.gameObject);
        }
        
        MainPath = newPath;
        
        // newPath must be non-null, because it is dereferenced here.
        MainPath.OnDestroyed += OnDestroyed;
        
        MessageSystem.Send(new OnMainPathReset());
    }
}
