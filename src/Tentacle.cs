/*
 * Poses a chain of joints along an eight-point CRSpline. Each Set method writes the spline points,
 * easing some toward targets by a frame-time fraction, then calls UpdateTentacle. UpdateTentacle
 * places the joints at cached fractions along the spline, rescales them when thicknessMod changes
 * and aims each at the next. Awake must run first, since it builds the spline and both caches.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour
{
	public Transform[] joints;
	
	[SerializeField] CRSpline controlledSpline;
	
	public AnimationCurve thicknessCurve;
	float[] thichnessCache;
	
	public AnimationCurve getPositionFractionCurve;
	float[] positionFractionCache;
	
	public float thickness = 10f;
	public float thicknessMod = 1.0f;
	float lastThichnessMod = -1;
	
	public SkinnedMeshRenderer renderer;
	
	void Awake()
	{
		controlledSpline = new CRSpline(8);
		
		// Both caches hold joints.Length + 1 samples taken at i/joints.Length; 4 joints sample at
		// 0, 0.25, 0.5, 0.75 and 1.
		positionFractionCache = new float[joints.Length+1];
		thichnessCache = new float[joints.Length+1];
		
		for (int i = 0; i < positionFractionCache.Length; i++)
		{
			positionFractionCache[i] = getPositionFractionCurve.Evaluate((float)i/joints.Length);
			thichnessCache[i] = thicknessCurve.Evaluate(positionFractionCache[i]);
		}
	}
	
	public Vector3 GetCurvePosition(int jointIndex)
	{
		// UpdateTentacle passes i + 1, so joint 0 sits at slot 1.
		float fraction = positionFractionCache[jointIndex];
		
		Vector3 pos = controlledSpline.Interp(fraction);
		return pos;
	}
	
	void UpdateTentacle()
	{
		// lastThichnessMod starts at -1, so the first update always scales; afterwards only a
		// thicknessMod change rescales, not a thickness edit.
		if (thicknessMod != lastThichnessMod)
		{
			for (int i = 0; i < joints.Length; i++)
			{
				joints[i].position = GetCurvePosition(i + 1);
				joints[i].localScale = Vector3.one * (thichnessCache[i] * thickness * thicknessMod);
			}
			lastThichnessMod = thicknessMod;
		}
		else
		{
			for (int i = 0; i < joints.Length; i++)
			{
				joints[i].position = GetCurvePosition(i + 1);
			}
		}
		
		MakeJointsLookatLemmy();
	}
	
	void MakeJointsLookatLemmy()
	{
		Vector3 up = Lemmy.Instance.transform.up;
		
		// The last joint has no successor to face and keeps its rotation.
		for (int i = 0; i < joints.Length - 1; i++)
		{
			joints[i].LookAt(joints[i + 1], up);
		}
	}
	
	public void SetControlledPositions(Vector3 rootNormal, Vector3 root, Vector3 shoulder, Vector3 elbow, Vector3 wrist, Vector3 hand, Vector3 tip, float speed)
	{
		// Share of the remaining gap the eased points cover, capped at 1; speed 8 at 0.02 s per
		// frame gives 0.16.
		float fraction = Mathf.Min(Time.deltaTime * speed, 1);
		
		// Speeds above 1000 snap the points even when deltaTime is zero.
		if (speed > 1000)
			fraction = 1;
		
		Vector3[] mPts = controlledSpline.pts;
		
		mPts[0] = root - rootNormal;
		mPts[1] = root;
		LerpControlledSplineVal(2, shoulder, fraction);
		LerpControlledSplineVal(3, elbow, fraction);
		LerpControlledSplineVal(4, wrist, fraction);
		LerpControlledSplineVal(5, hand, fraction);
		mPts[6] = tip;
		// Continues the last step past the tip; point 5 at (0,4,0) and tip (0,5,0) give (0,6,0).
		mPts[7] = tip + (mPts[6] - mPts[5]);

		UpdateTentacle();
	}
	
	void LerpControlledSplineVal(int index, Vector3 newPos, float fraction)
	{
		controlledSpline.pts[index] = Vector3.Lerp(controlledSpline.pts[index], newPos, fraction);
	}
	
	public void SetStraightSlightBend(Vector3 root, Vector3 tip, Vector3 rootNormal, Vector3 tipNormal, float speed)
	{
		float fraction = Mathf.Min(Time.deltaTime * speed, 1);
		
		// d is a fifth of the span from 1.1 normals off the root to the tip; a d of length 10
		// gives movementScale 0.7 + 0.85 = 1.55.
		Vector3 d = (tip - (root + rootNormal * 1.1f)) / 5;
		float movementScale = 0.7f + d.magnitude * 0.085f;
		
		Vector3[] mPts = controlledSpline.pts;
			
		mPts[0] = root - rootNormal * 1.2f;
		mPts[1] = root;
		mPts[2] = root + rootNormal * 1.5f + d;
		// rootNormal lifts of 1.1, 3.1 and 1.1 bow the curve most at mid-length.
		mPts[3] = Vector3.Lerp(mPts[3], root + d * 2f + tipNormal * 0.15f * movementScale + rootNormal * 1.1f, fraction);
		mPts[4] = Vector3.Lerp(mPts[4], root + d * 3f + tipNormal * 0.45f * movementScale + rootNormal * 3.1f, fraction);
		mPts[5] = Vector3.Lerp(mPts[5], root + d * 4f + tipNormal * 0.75f * movementScale + rootNormal * 1.1f, fraction);
		mPts[6] = tip;
		mPts[7] = Vector3.Lerp(mPts[7],tip - tipNormal * 8.5f * movementScale, fraction);
		
		UpdateTentacle();
	}
	
	public void SetStraightBigBend(Vector3 root, Vector3 tip, Vector3 rootNormal, Vector3 tipNormal, float speed)
	{
		float fraction = Mathf.Min(Time.deltaTime * speed, 1);
		
		Vector3 d = (tip - (root + rootNormal * 1.1f)) / 5;
		float movementScale = 0.7f + d.magnitude * 0.085f;
		
		Vector3[] mPts = controlledSpline.pts;
			
		mPts[0] = root - rootNormal * 1.2f;
		mPts[1] = root;
		mPts[2] = root + rootNormal * 1.5f + d;
		// Lifts of 4.1, 2.1 and 1.1 put the bend near the root instead.
		mPts[3] = Vector3.Lerp(mPts[3], root + d * 2f + tipNormal * 0.15f * movementScale + rootNormal * 4.1f, fraction);
		mPts[4] = Vector3.Lerp(mPts[4], root + d * 3f + tipNormal * 0.45f * movementScale + rootNormal * 2.1f, fraction);
		mPts[5] = Vector3.Lerp(mPts[5], root + d * 4f + tipNormal * 0.75f * movementScale + rootNormal * 1.1f, fraction);
		mPts[6] = tip;
		mPts[7] = Vector3.Lerp(mPts[7],tip - tipNormal * 1.5f * movementScale, fraction);
		
		UpdateTentacle();
	}
	
	public void SetStraight(Vector3 root, Vector3 tip, float speed)
	{
		float fraction = Mathf.Min(Time.deltaTime * speed, 1);
		
		// Root 0 and tip 10 give points -2, 0, 2, 4, 6, 8, 10 and 12.
		Vector3 d = (tip - root) / 5;
		
		Vector3[] mPts = controlledSpline.pts;
			
		mPts[0] = root - d;
		mPts[1] = root;
		mPts[2] = Vector3.Lerp(mPts[2], root + d, fraction);
		mPts[3] = Vector3.Lerp(mPts[3], root + d * 2, fraction);
		mPts[4] = Vector3.Lerp(mPts[4], root + d * 3, fraction);
		mPts[5] = Vector3.Lerp(mPts[5], root + d * 4, fraction);
		mPts[6] = root + d * 5;
		mPts[7] = Vector3.Lerp(mPts[7],root + d * 6, fraction);
		
		UpdateTentacle();
	}

	public void CreateBasedOn(Tentacle copyFrom)
	{
		OrganizeSceneHierachy.MoveToLemmyGFX(gameObject);
		UpdateTentacle();
	}
	
	public void CopyFrom(Tentacle oldTentacle)
	{
		// Loop bounds come from the old tentacle's joints and this spline's points, so both
		// tentacles need matching sizes.
		for (int i = 0; i < oldTentacle.joints.Length; i++)
		{
			joints[i].position = oldTentacle.joints[i].position;
		}
		
		for (int i = 0; i < controlledSpline.pts.Length; i++)
		{
			controlledSpline.pts[i] = oldTentacle.controlledSpline.pts[i];
		}
	}
}
