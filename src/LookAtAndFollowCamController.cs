/*
 * Places the camera near the followed object, facing the lookAt point, with cameraAngle's local
 * pose as an extra angle and offset. The target rotation faces from follow toward lookAt, then
 * applies cameraAngle's local rotation. The target position is follow plus cameraAngle's local
 * position turned into that rotation. Both ease from the incoming settings by deltaTime times the
 * smoothing values.
 */
using UnityEngine;

public class LookAtAndFollowCamController : BaseCameraController
{
  public Transform lookAt;
  public Transform follow;
  public float rotateSmoothing;
  public float positionSmoothing;
  public Transform cameraAngle;
  public bool maintainUpAfterAngle = true;

  private Vector3 offset
  {
    get { return this.cameraAngle.localPosition; }
  }

  public Quaternion camAngle
  {
    get { return this.cameraAngle.localRotation; }
  }

  private void Start()
  {
    // Defaults to this object as the look target and to Lemmy as the followed object, both set
    // once in Start.
    if (this.lookAt == null)
      this.lookAt = this.transform;

    if (this.follow == null)
      this.follow = Lemmy.Instance.transform;
  }

  public override CamControlSettings Control( CamControlSettings basedOn, float deltaTime)
  {
    CamControlSettings cs = new CamControlSettings();

    Vector3 forward = (this.lookAt.position - this.follow.position).normalized;
    Vector3 up = this.lookAt.up;
    Quaternion rotation = Quaternion.LookRotation(forward, up) * this.camAngle;

    // Rebuilds the rotation from the angled forward and the original up, which drops any roll the
    // angle added.
    if (maintainUpAfterAngle)
    {
        forward = rotation * Vector3.forward;
        rotation = Quaternion.LookRotation(forward, up);
    }

    Vector3 position = this.follow.position + (rotation * this.offset);

    cs.rotation = Quaternion.Slerp(basedOn.rotation, rotation, deltaTime * this.rotateSmoothing);
    cs.position = Vector3.Lerp(basedOn.position, position, deltaTime * this.positionSmoothing);
    // The gameplay rotation keeps the incoming rotation, not the new one.
    cs.gameplayRotation = basedOn.rotation;

    return cs;
  }
}
