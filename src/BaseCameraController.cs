/*
 * Base camera controller and the settings struct that controllers pass along. Control takes the
 * current settings and returns new ones; the base version returns an unchanged copy, while
 * subclasses ease toward their own target. DoHideObscuring reflects whether an AllowHideObscuring
 * was found on the same object in Awake.
 */
using UnityEngine;

public class BaseCameraController : MonoBehaviour
{
	public Transform lemmyRotationOffset;
	private AllowHideObscuring allowObscuringComponent;
	
	public bool DoHideObscuring
	{
		get { return allowObscuringComponent != null; }
	}
	
	void Awake()
	{
        allowObscuringComponent = GetComponent<AllowHideObscuring>();
	}
	
	public virtual void Reset()
	{
	}
	
	public virtual void AdjustCamera(float pathPosition)
	{
	}
	
	public virtual CamControlSettings Control(CamControlSettings basedOn, float deltaTime)
	{
		return new CamControlSettings(basedOn);
	}
}

public struct CamControlSettings
{
	public Vector3 position;
	public Quaternion rotation;
	public Quaternion gameplayRotation;
	
	public CamControlSettings(Transform setFrom)
	{
		position = setFrom.transform.position;
		rotation = setFrom.transform.rotation;
		gameplayRotation = rotation;
	}
	
	public CamControlSettings(CamControlSettings setFrom)
	{
		position = setFrom.position;
		rotation = setFrom.rotation;
		gameplayRotation = setFrom.gameplayRotation;
	}
}
