/*
 * Eases the camera toward this object's fixed pose; the gameplay rotation snaps straight to it.
 */
using UnityEngine;

public class FixedCamController : BaseCameraController
{
    public float rotateSmoothing;
    public float positionSmoothing;
    
    public override CamControlSettings Control( CamControlSettings basedOn, float deltaTime )
    {
        CamControlSettings r;
        // deltaTime times smoothing is the blend fraction: 0.02 × 5 moves 10% of the way each
        // frame, and a fraction above 1 snaps.
        r.rotation = Quaternion.Slerp(basedOn.rotation, transform.rotation, deltaTime * rotateSmoothing);
        r.position = Vector3.Lerp(basedOn.position, transform.position, deltaTime * positionSmoothing); 
        r.gameplayRotation = transform.rotation;
        return r;
    }
}
