/*
 * Camera controller that copies an animated transform's position and rotation each frame, ignoring
 * the incoming settings and the delta time.
 */
using UnityEngine;

public class AnimatedCameraController : BaseCameraController
{
	public Transform animatedObject;
	
	public override CamControlSettings Control( CamControlSettings basedOn, float deltaTime )
	{
		CamControlSettings r = new CamControlSettings();
		r.position = animatedObject.position;
		r.rotation = animatedObject.rotation;
		return r;
	}
}
