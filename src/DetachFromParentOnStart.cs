/*
 * Detaches the object from its parent in Start, remembers the old parent, and can refile the
 * object under a named scene folder.
 */
using UnityEngine;
using ElvaRen.Framework;

public class DetachFromParentOnStart : MonoBehaviour
{
	private Transform originalParent;
	public Transform OriginalParent
	{
		get
		{
			return this.originalParent;
		}
	}
	
	public string moveToParentWithTagOrName = string.Empty;
	// Use this for initialization
	void Start ()
	{
		if(this.transform.parent != null)
		{
			originalParent = this.transform.parent;
		}
		else
		{
			// With no parent, OriginalParent reports the object's own transform rather than null.
			originalParent = this.transform;
		}
		
		transform.parent = null;
		if(moveToParentWithTagOrName != string.Empty)
		{
			OrganizeSceneHierachy.MoveToFolder(gameObject, moveToParentWithTagOrName);
		}
	}
}
