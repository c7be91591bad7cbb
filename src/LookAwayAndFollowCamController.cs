/*
 * Places the camera behind the followed object, on the lookAwayFrom side, looking along the line
 * from lookAwayFrom through follow. The rotation is that direction with cameraAngle's local
 * rotation applied. The position moves back by distance along the rotated back axis, plus
 * cameraAngle's local position, and both ease from the incoming settings.
 */
using UnityEngine;

public class LookAwayAndFollowCamController : BaseCameraController
{
    public Transform lookAwayFrom;
    public Transform follow;
    public float distance;
    public float rotateSmoothing;
    public float positionSmoothing;
    public Transform cameraAngle;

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
      // Defaults to this object as the look-away point and to Lemmy as the followed object, both
      // set once in Start.
      if (this.lookAwayFrom == null)
        this.lookAwayFrom = this.transform;

      if (this.follow == null)
        this.follow = Lemmy.Instance.transform;
    }

    public override CamControlSettings Control(CamControlSettings basedOn, float deltaTime)
    {
        CamControlSettings cs = new CamControlSettings();

        Vector3 forward = (this.follow.position - this.lookAwayFrom.position).normalized;
        Vector3 up = this.lookAwayFrom.up;
        Quaternion rotation = Quaternion.LookRotation(forward, up) * this.camAngle;

        // With distance 10, zero offset and no angle, the camera sits 10 units from follow, toward
        // lookAwayFrom.
        Vector3 position = (this.follow.position + (rotation * ((Vector3.back * distance) + this.offset)));

        cs.rotation = Quaternion.Slerp(basedOn.rotation, rotation, deltaTime * this.rotateSmoothing);
        cs.position = Vector3.Lerp(basedOn.position, position ,deltaTime * this.positionSmoothing);
        // The gameplay rotation keeps the incoming rotation, not the new one.
        cs.gameplayRotation = basedOn.rotation;        

        return cs;
    }
}
