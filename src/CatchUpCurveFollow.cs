/*
 * Moves this object along the camera's main path at a base speed, adding a speed change looked up
 * from an animation curve by how far it trails another traverser. Start subscribes to main-path
 * resets, takes the traverser to follow from Lemmy's main-path position (overwriting any value set
 * on followThis), and builds its own traverser. Each Update measures the gap, turns it into a
 * curve input, advances its traverser and copies the result to the transform.
 */
using UnityEngine;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

public class CatchUpCurveFollow : MonoBehaviour 
{
	public CurveNodePathTraverser followThis;
	private CurveNodePathTraverser traverser;
	
	public CurveNode nodeOnPath;
	
	public AnimationCurve catchUpCurve;

    public float startDistance = 10f;
	public float speed = 10f;
	public float catchUpSpeed = 1f;
	public float catchUpOffset = 30f;
	public float catchUpDistance = 10f;

	void Start()
	{
		MessageSystem.Register<OnMainPathReset>(OnMainPathReset, gameObject);
		
		followThis = Lemmy.Instance.positionOnMainPath.traverser;
		CreateTraverser();
	}

	void Update()
	{
		float distanceToCatchUp = followThis.pathPosition - traverser.pathPosition;
		// Shifts the gap by catchUpOffset and scales it by catchUpDistance: with a gap of 40, an
		// offset of 30 and a distance of 10, the curve is sampled at 1, and at 0 when the gap is
		// exactly 30.
		float distanceToCatchUpNormalized = (distanceToCatchUp - catchUpOffset) / catchUpDistance;
		float catchUpModifier = catchUpCurve.Evaluate(distanceToCatchUpNormalized) * catchUpSpeed;
		float traverserSpeed = speed + catchUpModifier;
		
		// Frame-rate independent, since speed is in path units per second. A negative curve value
		// larger than speed moves the traverser backwards.
		traverser.pathPosition = traverser.pathPosition + (traverserSpeed * Time.deltaTime);
		UpdatePathPosition();
	}

	void OnMainPathReset(OnMainPathReset message)
	{
		// A reset of the main path needs a new traverser on the current MainPath, and Reset then
		// places it startDistance behind the followed position.
		CreateTraverser();
		Reset();
	}

	void CreateTraverser()
	{
		traverser = new CurveNodePathTraverser( CameraPathHandler.Instance.MainPath );
	}
	
	void LemmySpawned(){
		Reset();
	}
	
	void Reset()
	{
		// Reset can be reached before Start has created the traverser.
		if (traverser == null) return;
		traverser.pathPosition = followThis.pathPosition - startDistance;
	}
	
	public void UpdatePathPosition()
	{
		transform.rotation = traverser.CurrentWorldRotation();
		transform.position = traverser.CurrentWorldPosition();
	}
	
	void OnSectionReset()
	{
		Reset();
	}
}
