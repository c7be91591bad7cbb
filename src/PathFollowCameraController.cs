/*
 * A camera controller that follows Lemmy along the main path. A private traverser sits at Lemmy's
 * path position plus a smoothed backward offset, and a tracker transform copies that path point.
 * The camera is placed behind the tracker at the node's follow distance and turns toward Lemmy
 * when he leaves the node's framing box. AdjustCamera pushes the offset target backward, and each
 * Control call relaxes it toward zero and eases toward the new pose from the pose it is given.
 * Start must run before Control, because it creates the traverser and the tracker.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

public class PathFollowCameraController : BaseCameraController
{
	private CurveNodePathTraverser pathTraverserTarget;
    
    public float rotateSmoothing = 0.55f;
	public float positionSmoothing = 1.55f;
    public Transform followThis;
    private float distance;
	public bool lockToPath = false;

	private Vector3 offset { get { return cameraAngle.localPosition; } }

    private Transform pathTracker;
	
	public Transform cameraAngle;

    public float outsideFramingSizeForwardLook = 25;
    public float pathPlanePosTiltMod = 1.0f;

	public override void Reset()
	{
		// Clears the backtracking offset so that a controller coming back into use starts at
		// Lemmy's own path position.
		pathPostionOffset = 0.0f;
		targetPathPosition = 0.0f;
	}

	public Quaternion camAngle { get { return cameraAngle.localRotation; } }
	
	void Start()
	{
        this.pathTraverserTarget = new CurveNodePathTraverser(CameraPathHandler.Instance.MainPath);

        if (this.pathTracker == null)
        {
            // An unnamed GameObject that stands in for the current path point in world space.
            this.pathTracker = new GameObject().transform;
            this.pathTracker.name = "CamPathTraverserTracker";
            OrganizeSceneHierachy.MoveToPermanentGameplayFolder(this.pathTracker.gameObject);
        }
        MessageSystem.Register<OnMainPathReset>(OnMainPathReset, this.gameObject);
    }

	void OnSectionLoaded(ElvaRen.LevelSections.LevelSection section)
	{
        if (this.pathTracker == null)
        {
            this.pathTracker = new GameObject().transform;
            this.pathTracker.name = "CamPathTraverserTracker";
        }
		this.pathTracker.transform.parent = this.transform;
	}

    void OnMainPathReset(OnMainPathReset message)
    {
        // Rebinds to the new main path. The path position is set again on the next Control call.
        pathTraverserTarget = new CurveNodePathTraverser(CameraPathHandler.Instance.MainPath);
    }

	private float targetPathPosition = 0.0f;
	private float pathPostionOffset = 0.0f;
	private float dampenVelocity = 0.0f;
	/// <summary>
	/// The target offset only ever moves further back, because Min keeps the more negative value.
	/// The curve's input is how far Lemmy is ahead of the given position, scaled by BacktrackScale.
	/// Example: a curve output of 5 gives −5, a target of −2 becomes −5, and a later −1 leaves it
	/// at −5.
	/// </summary>
	public override void AdjustCamera(float pathPosition)
	{
		float myPathPosition = Lemmy.Instance.positionOnMainPath.pathPosition;
		float newTarget = -TweakableData.Instance.Backtracking.DistanceScale.Evaluate((myPathPosition - pathPosition) * TweakableData.Instance.Backtracking.BacktrackScale);
		targetPathPosition = Mathf.Min(newTarget, targetPathPosition);
	}

	public static bool FlipQuaternion = false;

    public override CamControlSettings Control(CamControlSettings basedOn, float deltaTime)
    {
        CamControlSettings settings = new CamControlSettings();

        this.followThis = Lemmy.Instance.transform;

        float myPathPosition = Lemmy.Instance.positionOnMainPath.pathPosition;

		// The target creeps back toward 0 at ReductionSpeed per second and never goes above 0.
		// SmoothDamp then eases the applied offset toward it.
		targetPathPosition += TweakableData.Instance.Backtracking.ReductionSpeed * deltaTime;
		targetPathPosition = Mathf.Min(0, targetPathPosition);

		pathPostionOffset = Mathf.SmoothDamp(pathPostionOffset, targetPathPosition, ref dampenVelocity, TweakableData.Instance.Backtracking.DampenTime);

		if(lockToPath)
        {
			// When locked to the path, only 40% of the offset is applied.
			this.pathTraverserTarget.pathPosition = myPathPosition + (pathPostionOffset * 0.4f);
		}
		else
        {
			this.pathTraverserTarget.pathPosition = myPathPosition + pathPostionOffset;
		}

        if (this.pathTracker == null)
            Debug.Log("CAM CONTROLLER PATHTRACKER IS NULL!!!!");

        this.pathTracker.position = pathTraverserTarget.CurrentWorldPosition();
        this.pathTracker.rotation = pathTraverserTarget.CurrentWorldRotation();
        
        // The active node is expected to be a CameraNode. Both the framing size and the follow
        // distance are read from it at the traverser's local position.
        CameraNode node = pathTraverserTarget.activeNode as CameraNode;
        Vector2 framingSize = node.FramingSizeFromLocalPathPosition(this.pathTraverserTarget.activeNodePosition);
        distance = node.FollowDistanceFromLocalPathPosition(this.pathTraverserTarget.activeNodePosition);

        // Lemmy's position in the tracker's local space. The conversion to Vector2 drops the depth
        // along the path.
        Vector2 lemmyPosition = this.pathTracker.InverseTransformPoint(followThis.position);
        Vector2 added = Vector2.zero;

        // Example: with framing x of 3 and Lemmy at local x 5, added.x = 1·(3−5) = −2. Inside the
        // box it stays 0.
        if (Mathf.Abs(lemmyPosition.x) > framingSize.x)
        {
            added.x = Mathf.Sign(lemmyPosition.x) * ((framingSize.x - Mathf.Abs(lemmyPosition.x)));
        }
        if (Mathf.Abs(lemmyPosition.y) > framingSize.y)
        {
            added.y = Mathf.Sign(lemmyPosition.y) * ((framingSize.y - Mathf.Abs(lemmyPosition.y)));
        }

        // The look direction points mostly forward, with outsideFramingSizeForwardLook along z,
        // and tilts by the overflow. Example: overflow (−2, 0) with 25 gives the direction (−2, 0,
        // 25), normalized.
        Vector3 forwardLookTarget = (Vector3.forward * outsideFramingSizeForwardLook + (Vector3)added).normalized * 10.0f;

        Quaternion targetRotation = this.pathTracker.rotation * camAngle;
        Quaternion lookAheadRotation = Quaternion.LookRotation(forwardLookTarget, Vector3.up);

        targetRotation *= lookAheadRotation;

        Vector3 directionWithXYRotation = targetRotation * Vector3.forward;

        // Aims again along the tilted direction, using the path's up vector so the camera's roll
        // follows the path.
        targetRotation = Quaternion.LookRotation(directionWithXYRotation, this.pathTracker.up);

        Vector3 positionWithOffset;
		if(lockToPath)
		{
			positionWithOffset = (pathTracker.position) + (targetRotation * (Vector3.back * distance + offset));
		}
		else
		{
			// Without the lock, the base point is 60% Lemmy and 40% path point. The camera then
			// steps back by the follow distance plus the cameraAngle offset, both rotated by
			// targetRotation.
			positionWithOffset = ((followThis.transform.position * 0.6f) + (pathTracker.position * 0.4f)) + (targetRotation * (Vector3.back * distance + offset));
		}

        // When the static flag is set and the two rotations are in opposite hemispheres, the
        // target goes through MathUtils.Flip before the Slerp.
        if (FlipQuaternion && Quaternion.Dot(basedOn.rotation, targetRotation) < 0.0f)
        {
            targetRotation = MathUtils.Flip(targetRotation);
        }

        // The blend factor is deltaTime times the smoothing value. Example: 0.016 × 1.55 ≈ 0.025,
        // so the position closes about 2.5% of the remaining gap each frame.
        settings.rotation = Quaternion.Slerp(basedOn.rotation, targetRotation, deltaTime * rotateSmoothing);
		settings.position = Vector3.Lerp(basedOn.position, positionWithOffset, deltaTime * positionSmoothing);
        // Carries the incoming rotation, not the newly blended one.
        settings.gameplayRotation = basedOn.rotation;

        return settings;
    }

}
