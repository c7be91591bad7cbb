/*
 * Detaches the object from its parent on the first LemmySpawned message, then unregisters so later
 * spawns leave it where it is.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Framework;

public class DetachFromParentAfterFirstSpawn : MonoBehaviour
{
	
	public string moveToParentWithTagOrName = string.Empty;
	// Use this for initialization
	void Start ()
	{
		MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
	}
	
	private void LemmySpawned(LemmySpawned message)
	{
		transform.parent = null;
		// An empty name skips refiling and leaves the object at scene root.
		if(moveToParentWithTagOrName != string.Empty)
		{
			OrganizeSceneHierachy.MoveToFolder(gameObject, moveToParentWithTagOrName);
		}	
		
		MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
	}
}
