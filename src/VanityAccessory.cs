using UnityEngine;
using ElvaRen.Framework;

public class VanityAccessory : MonoBehaviour {

	public GameObject[] stickToBodyMoverBone;					// Use body color, and use body mover's biceps-X
	public GameObject[] copyBodyMoverScale;						// Use body color, and use body mover's size

	public Renderer[] useBodyColor;								// Just use body color
	public Renderer[] useTentacleColor;							// Just use tentacle color

	void Start() {
		OrganizeSceneHierachy.MoveToGameplayFolder(gameObject);
	}

	/// <summary>
	/// Every element of both arrays must be assigned; a null entry throws when its transform is
	/// read.
	/// </summary>
	public void KeepReferences() {
		for (int i=0; i < stickToBodyMoverBone.Length; i++)
		{
			MonoSingleton<PrefabReferenceKeeper>.Instance.KeepReferences(stickToBodyMoverBone[i].transform);
		}
		for (int i=0; i < copyBodyMoverScale.Length; i++)
		{
			MonoSingleton<PrefabReferenceKeeper>.Instance.KeepReferences(copyBodyMoverScale[i].transform);
		}
	}
}
