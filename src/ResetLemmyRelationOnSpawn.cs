/*
 * Records this object's position and rotation relative to Lemmy once, after the level preload
 * finishes. Each time Lemmy spawns, that relative placement is put back, so the object ends up in
 * the same spot around Lemmy's spawn point.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

public class ResetLemmyRelationOnSpawn : MonoBehaviour
{
	public Vector3 lemmyRelativePos;
	public Quaternion lemmyRelativeRotation;
	// Use this for initialization
	private void Start ()
	{
		MessageSystem.Register<LemmySpawned>(LemmySpawned,gameObject);
		MessageSystem.Register<LevelPreloadDone>(LevelPreloadDone,gameObject);
	}
	
	private void OnDestroy()
	{
		MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
		MessageSystem.UnRegister<LevelPreloadDone>(LevelPreloadDone);
	}
	
	void LevelPreloadDone(LevelPreloadDone message)
	{
		lemmyRelativePos = Lemmy.Instance.transform.InverseTransformPoint(transform.position);
		lemmyRelativeRotation = Quaternion.Inverse(Lemmy.Instance.transform.rotation) * transform.rotation;
		// Unregistering here means the offset is captured only once, from Lemmy's pose at preload
		// time.
		MessageSystem.UnRegister<LevelPreloadDone>(LevelPreloadDone);
	}
	void LemmySpawned(LemmySpawned message)
	{
		transform.position = Lemmy.Instance.transform.TransformPoint(lemmyRelativePos);
		// This reverses the earlier capture: Lemmy's rotation multiplied by the stored relative
		// rotation gives back the world rotation.
		transform.rotation = Lemmy.Instance.transform.rotation * lemmyRelativeRotation;
	}
}
