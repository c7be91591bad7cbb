/*
 * Builds a path from a linked chain of nodes, each owning the straight segment from itself to
 * nextNode along its local forward axis. ChainInit runs Init on each node from the first one
 * onward. Init fills in previousNode links, aims each node at the next, measures the segment and
 * precomputes smoothing points that round each corner. Queries take a distance local to one
 * segment and hand it to a neighbour when it falls outside the segment. They return position,
 * direction, rotation, scale or nearest-distance results.
 */
using UnityEngine;

public class CurveNode : MonoBehaviour {
	[HideInInspector]
	public float distanceToNext = 0;

	[HideInInspector]
	public float distanceFromFirst = 0;

	/// <summary>
	/// Negative length of the incoming segment, e.g. -5 when the previous segment is 5 long; 0 for
	/// the first node.
	/// </summary>
	public float distanceFromPrevious {
		get {
			return (previousNode != null) ? -previousNode.distanceToNext : 0;
		}	
	}
	public CurveNode previousNode;
	public CurveNode nextNode;

	public float horizontalRotation = 0;
	public float verticalRotation = 0;
	public float forwardRotation = 0;

	/// <summary>
	/// Uses Unity's implicit bool, so a destroyed neighbour also counts as missing.
	/// </summary>
	public bool isFirst { get { return (!previousNode); } }
	public bool isLast { get { return (!nextNode); } }

	// Smoothing Path
	public float _smoothIn = -1;
	public float _smoothOut = -1;

	public float smoothIn {
		get {
			// Example: a previous segment of 8 with no override gives a smoothIn of 4.
			if(_smoothIn == -1 && previousNode != null) {
				return previousNode.distanceToNext * 0.5f;
			} else {
				return _smoothIn;
			}
		}
		set {
			_smoothIn = value;
		}
	}
	public float smoothOut {
		get {
			// The first node also ends up with smoothIn -1, since its getter has no previous node
			// to measure.
			if(_smoothOut == -1 && nextNode != null) {
				return distanceToNext * 0.5f;
			} else {
				return _smoothOut;
			}
		}
		set {
			_smoothOut = value;
		}
	}
	/// <summary>
	/// Corner points computed by Init: smoothInPos lies on the incoming segment, smoothOutPos on
	/// the outgoing one, and smoothPosition is where the path passes near this node.
	/// </summary>
	[HideInInspector]
	public Vector3 smoothPosition = Vector3.zero;
	[HideInInspector]
	public Vector3 smoothInPos = Vector3.zero;
	[HideInInspector]
	public Vector3 smoothOutPos = Vector3.zero;
	[HideInInspector]
	public Vector3 smoothDir = Vector3.zero;

	/// <summary>
	/// Cached in Awake, so it is null for any call made before Awake runs.
	/// </summary>
	public new Transform transform { get; private set; }

	public CurveNodePath path;

	public void Awake() {
		transform = base.transform;
		transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// The previous node must already be initialized, because smoothIn and the smoothInPos lookup
	/// read its distanceToNext; ChainInit from the first node gives that order.
	/// </summary>
	public void Init() {
		if(nextNode) {
			// Let sweet knowledge of me cascade towards the nooose. 
			nextNode.previousNode = this;
			// This code is setting the previous and next information (path requires this)
			transform.LookAt(nextNode.transform.position, transform.up);
			distanceToNext = (nextNode.transform.position - transform.position).magnitude;
		} else if(previousNode) {
			distanceToNext = 0;
			// The last node has no next node to aim at, so it faces away from the previous one.
			transform.rotation = Quaternion.LookRotation(transform.position - previousNode.transform.position, transform.up);
		}

		// Only x and y scale carry meaning (see XYScaleFromLocalPathPosition); z is kept at 1 so
		// local z stays in world units.
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 1f);

		if(transform.localScale != transform.lossyScale) {
			Debug.LogWarning("WARNING!!!! CurveNode is nested under a scaled GameObject. This will probably result in bad curve evaluations");
		}
		
		// A temporary GameObject supplies a frame at this node whose forward runs along the chord
		// from smoothInPos to smoothOutPos.
		if(!isFirst) {
			var helper = new GameObject();
			var helperTransform = helper.transform;
			helper.name = "SmoothingHelper";
			helperTransform.parent = this.transform;
			// With the default half-segment smoothing, both lookups land exactly on a blend
			// boundary, where the strict < tests send them to the straight-line case.
			smoothInPos = previousNode.WorldPositionFromLocalPathPosition(previousNode.distanceToNext - smoothIn);
			smoothOutPos = WorldPositionFromLocalPathPosition(smoothOut);
			smoothDir = smoothOutPos - smoothInPos;
			var helperRight = Vector3.Cross(previousNode.transform.forward, this.transform.forward);
			// LookRotation cannot take a zero vector, so a collapsed chord keeps the node's own
			// rotation.
			if(smoothDir != Vector3.zero) {
				helperTransform.rotation = Quaternion.LookRotation(smoothDir, helperRight);
			} else {
				helperTransform.rotation = transform.rotation;
			}
			helperTransform.localPosition = Vector3.zero;
			// Unparenting and setting unit scale makes InverseTransformPoint return world-unit
			// offsets.
			helperTransform.parent = null;
			helperTransform.localScale = Vector3.one;
			// Keeps half of smoothOutPos's local x offset, drops y and z, and maps that point back
			// to world space.
			var helperLocalSmoothOutPos = helperTransform.InverseTransformPoint(smoothOutPos);
			var helperLocalSmoothPos = new Vector3(helperLocalSmoothOutPos.x * 0.5f, 0, 0);
			// constant speed transition from -(smoothIn * 0.5f) to (smoothOut * 0.5f)
			this.smoothPosition = helperTransform.TransformPoint(helperLocalSmoothPos);
			// Immediate destruction keeps the helper from lingering in the scene until the end of
			// the frame.
			GameObject.DestroyImmediate(helper);
		} else {
			// The first node has no corner, so all smoothing points collapse onto the node itself.
			smoothInPos = transform.position;
			smoothOutPos = transform.position;
			smoothPosition = transform.position;
			smoothDir = transform.forward;
		}
	}
	
	/// <summary>
	/// Filled on the first DistanceToNodePathLookUp call and reused afterwards, so they reflect the
	/// node layout at that moment.
	/// </summary>
	protected float[] lookUpLocalPos;
	protected Vector3[] lookUpWorldPos;
	
	public Vector3 ToLocalPosition(Vector3 worldPosition)
	{
		// Multiplying by lossyScale turns scaled local coordinates back into world-sized
		// distances.
		Vector3 localPos = transform.InverseTransformPoint(worldPosition);
		Vector3 sc = transform.lossyScale;
		localPos = new Vector3(localPos.x * sc.x, localPos.y * sc.y, localPos.z * sc.z);
		return localPos;
	}

	public float DistanceToNode(Vector3 fromWorldPosition) {
		// Measures to smoothPosition, the point the path actually passes through, not to the
		// node's transform.
		return (smoothPosition - fromWorldPosition).magnitude;
	}

	public Vector2 DistanceToNodePathLookUp(Vector3 fromWorldPosition)
	{
		if(lookUpWorldPos == null)
		{
			// Samples every 2 units, from 1 up to 100 samples. Example: a segment of 30 gives 15
			// samples at 0, 2, ..., 28. The segment end itself is never sampled.
			int lookUpCount = Mathf.Min(Mathf.Max(1,(int)(distanceToNext/2)), 100);
			lookUpWorldPos = new Vector3[lookUpCount];
			lookUpLocalPos = new float[lookUpCount];
			float step = distanceToNext/lookUpCount;
			for(int i=0; i < lookUpCount; i++)
			{
				lookUpLocalPos[i] = i*step;
				lookUpWorldPos[i] = WorldPositionFromLocalPathPosition(lookUpLocalPos[i]);
			}
		}

		float minDiff = float.PositiveInfinity;
		float minLocalDis = 0;
		for(int i=0; i < lookUpWorldPos.Length; i++)
		{
			float newDis = (fromWorldPosition - lookUpWorldPos[i]).sqrMagnitude;
			if (newDis < minDiff)
			{
				minDiff = newDis;
				minLocalDis = lookUpLocalPos[i];
			}
		}

		// x is the distance to the nearest sample, y is that sample's segment-local path position.
		return new Vector2(Mathf.Sqrt(minDiff), minLocalDis);
	}

	/// <summary>
	/// The same sampling as the cached variant, recomputed on each call; -1 marks "no sample yet".
	/// </summary>
	public Vector2 DistanceToNodePathExpensive(Vector3 fromWorldPosition)
	{
		int lookUpCount = Mathf.Min(Mathf.Max(1,(int)(distanceToNext/2)), 100);
		float step = distanceToNext/lookUpCount;
		float minDiff = -1;
		float minLocalDis = -1;
		for(int i=0; i < lookUpCount; i++)
		{
			float localDis = i*step;
			Vector3 worldPos = WorldPositionFromLocalPathPosition(localDis);
			float newDis = (fromWorldPosition - worldPos).sqrMagnitude;
			if (minDiff == -1 || newDis < minDiff)
			{
				minDiff = newDis;
				minLocalDis = localDis;
			}
		}

		return new Vector2(Mathf.Sqrt(minDiff), minLocalDis);
	}

	public Vector2 DistanceToNodePathExpensiveBeginning(Vector3 fromWorldPosition)
	{
		// Covers only the first half of the segment, one sample per 4 units. Example: a length of
		// 20 gives 5 samples at 0, 2, 4, 6, 8.
		int lookUpCount = Mathf.Max(1,(int)(distanceToNext/4));
		float step = (distanceToNext/2)/lookUpCount;
		float minDiff = -1;
		float minLocalDis = -1;
		for(int i=0; i < lookUpCount; i++)
		{
			float localDis = i*step;
			Vector3 worldPos = WorldPositionFromLocalPathPosition(localDis);
			float newDis = (fromWorldPosition - worldPos).sqrMagnitude;
			if (minDiff == -1 || newDis < minDiff)
			{
				minDiff = newDis;
				minLocalDis = localDis;
			}
		}
		
		return new Vector2(Mathf.Sqrt(minDiff), minLocalDis);
	}

	public Vector2 DistanceToNodePathExpensiveEnd(Vector3 fromWorldPosition)
	{
		int lookUpCount = Mathf.Max(1,(int)(distanceToNext/4));
		// Covers the second half of the segment. Example: a length of 20 gives samples at 10, 12,
		// 14, 16, 18.
		float start = distanceToNext/2;
		float step = start/lookUpCount;
		float minDiff = -1;
		float minLocalDis = -1;
		for(int i=0; i < lookUpCount; i++)
		{
			float localDis = start+i*step;
			Vector3 worldPos = WorldPositionFromLocalPathPosition(localDis);
			float newDis = (fromWorldPosition - worldPos).sqrMagnitude;
			if (minDiff == -1 || newDis < minDiff)
			{
				minDiff = newDis;
				minLocalDis = localDis;
			}
		}
		
		return new Vector2(Mathf.Sqrt(minDiff), minLocalDis);
	}

	public float DistanceToNodePath(Vector3 fromWorldPosition) {		
		if(isLast) return DistanceToNode(fromWorldPosition);
		
		Vector3 toNode = ToLocalPosition(fromWorldPosition);
		// A point behind this segment is passed to the previous segment; a point before the first
		// node gets its straight distance to the node.
		if(toNode.z < 0) {
			if(previousNode == null) return toNode.magnitude;

			return previousNode.DistanceToNodePath(fromWorldPosition);
		}

		if(toNode.z > this.distanceToNext) {
			// Past the segment end, the distance is measured to the next node's smoothPosition.
			return nextNode.DistanceToNode(fromWorldPosition);
		}
		
		// Dropping z leaves the perpendicular distance to the straight segment axis; the corner
		// point wins if it is closer.
		toNode = new Vector3(toNode.x, toNode.y, 0);

		var smoothPositionDis = (smoothPosition - fromWorldPosition).magnitude;
		if(smoothPositionDis < toNode.magnitude) {
			return smoothPositionDis;
		}

		return toNode.magnitude;
	}

	/// <summary>
	/// Like DistanceToNodePath, but it ignores the previous segment, and a point behind the start
	/// measures to this node's smoothPosition.
	/// </summary>
	public float DistanceToStraightLineNodePath(Vector3 fromWorldPosition) {
		Vector3 toNode = ToLocalPosition(fromWorldPosition);
		if(toNode.z < 0) {
			return DistanceToNode(fromWorldPosition);
		}
		
		if(toNode.z > this.distanceToNext) {
			if (nextNode != null)
				return nextNode.DistanceToNode(fromWorldPosition);
			else
				return DistanceToNode(fromWorldPosition);
		}
		
		toNode = new Vector3(toNode.x, toNode.y, 0);
		
		return toNode.magnitude;
	}

	public Vector3 ToSmoothLineLocal(Vector3 worldPosition) {
		// now calc the distance (using the smooth path)
		var smoothTransform = Matrix4x4.TRS(smoothPosition, Quaternion.LookRotation(smoothDir, transform.up), Vector3.one);

		return smoothTransform.inverse.MultiplyPoint3x4(worldPosition);
	}

	public float DistanceToSmoothLine(Vector3 worldPosition) {
		// now calc the distance (using the smooth path)
		var smoothTransform = Matrix4x4.TRS(smoothPosition, Quaternion.LookRotation(smoothDir, transform.up), Vector3.one);

		var smoothLocal = smoothTransform.inverse.MultiplyPoint3x4(worldPosition);
		smoothLocal = new Vector3(smoothLocal.x, smoothLocal.y, 0);

		return smoothLocal.magnitude;
	}

	public float ClosestPathPosition(Vector3 worldPosition) {
		Vector3 toNode = ToLocalPosition(worldPosition);

		// now calc the distance (using the smooth path)
		var smoothLocal = ToSmoothLineLocal(worldPosition);
		
		// Chooses whichever line, the straight segment or the corner chord, is radially nearer,
		// and uses its z as the along-path offset.
		if(new Vector3(smoothLocal.x, smoothLocal.y, 0).magnitude < new Vector3(toNode.x, toNode.y, 0).magnitude) {
			// return position in this node that is closest to the position
			return distanceFromFirst + smoothLocal.z;
		} else {
			return distanceFromFirst + toNode.z;
		}

	}
	
	public Quaternion WorldRotationFromLocalPathPosition(float localDistance)
	{
		if(isLast) return transform.rotation;
		
		if(localDistance < 0 && !isFirst)
		{
			// Adding the negative distance counts back from the previous node's end.
			return previousNode.WorldRotationFromLocalPathPosition(previousNode.distanceToNext + localDistance);
		} else if (localDistance > this.distanceToNext && !isLast)
		{
			return nextNode.WorldRotationFromLocalPathPosition(localDistance - this.distanceToNext);
		}
		
		Vector3 dir = PathDirectionFromLocalPathPosition(localDistance);
		
		// to figure out the upvector relative to the forward direction we first need to rotate the direction vector
		// with the same rotations the path will be rotated with. then we can take the cross product with the upvector
		// to get the actual right vector. then we can take another cross product with the dir vector to get the 
		// correct upvector the looks will use.
		
		// pivot point actually should be the previous vertical heading axis
		
		float horizontalRot = this.horizontalRotation;
		float verticalRot = this.verticalRotation;
		
		if(!isLast)
		{
			// Example: horizontal angles 0 and 30 at the halfway point give 15 degrees.
			float at = localDistance / this.distanceToNext;
			horizontalRot = Mathf.Lerp(this.horizontalRotation, nextNode.horizontalRotation, at);
			verticalRot = Mathf.Lerp(this.verticalRotation, nextNode.verticalRotation, at);
		}
		Vector3 upVec = transform.up;
		// The up vector is blended between the two node ups by the same fraction used for the
		// angles.
		if(this.distanceToNext>0)
		{
			float at = localDistance / this.distanceToNext;
			upVec = Vector3.Lerp(transform.up, nextNode.transform.up, at);
		}
		Vector3 rightVec = Vector3.Cross(dir, upVec);
		
		Quaternion hqout = Quaternion.AngleAxis(horizontalRot, upVec);
		Quaternion vqout = Quaternion.AngleAxis(verticalRot, rightVec);
		// The vertical tilt is applied first, about the right axis, and the horizontal turn after
		// it, about the blended up.
		dir = hqout*vqout*dir;
		
		float forwardRot = this.forwardRotation;
		if(this.distanceToNext>0)
		{
			float at = localDistance / this.distanceToNext;
			upVec = Vector3.Lerp(transform.up, nextNode.transform.up, at);
			forwardRot = Mathf.Lerp(this.forwardRotation, nextNode.forwardRotation, at);
			// Roll turns around the path direction.
			upVec = Quaternion.AngleAxis(forwardRot, dir) * upVec;
		}
		
		return Quaternion.LookRotation (dir, upVec);
	}

	public Vector2 XYScaleFromLocalPathPosition(float localDistance)
	{
		// Returns only x and y, since the implicit Vector3 to Vector2 conversion drops z.
		if(isLast) return transform.localScale;
		if(localDistance == 0) return transform.localScale;
		
		if(localDistance < 0)
		{
			if(isFirst)
				return transform.localScale;
			
			return previousNode.XYScaleFromLocalPathPosition(previousNode.distanceToNext + localDistance);
		} else if (localDistance > this.distanceToNext)
		{
			if(isLast)
				return transform.localScale;
			
			return nextNode.XYScaleFromLocalPathPosition(localDistance - this.distanceToNext);
		} else
		{
			if(this.distanceToNext>0)
			{
				float at = localDistance / this.distanceToNext;
				
				// Example: node x,y scales (1,1) and (3,1) at the halfway point give (2,1).
				Vector2 xyScale = Vector2.Lerp(transform.localScale, nextNode.transform.localScale, at);
				return xyScale;
			} else {
				return transform.localScale;
			}
		}
	}
	
	public Vector3 WorldPositionFromLocalPathPosition(float localDistance)
	{
		// The last node has no segment, so every distance maps onto its own position.
		if(isLast) {
			return transform.position;
		}
		
		if(localDistance < 0) {
			// negative
			return isFirst ? transform.position : previousNode.WorldPositionFromLocalPathPosition(previousNode.distanceToNext + localDistance);
		} else if (localDistance > this.distanceToNext) {
			return isLast ? transform.position : nextNode.WorldPositionFromLocalPathPosition(localDistance - this.distanceToNext);
		}
		
		// are we actually in the smooth going in part of the spline?
		if(!isFirst && smoothOut > 0 && localDistance < smoothOut) {
			// Example: segment 10 with default smoothOut 5. At 2.5, at = 0.5 and the result is the
			// midpoint between the chord point and the straight point. At 0 it is smoothPosition,
			// and at 5 it meets the straight line.
			float at = localDistance / smoothOut;
			// constant speed transition from smoothPosition + (smoothOut * 0.5f) to smoothOut
			var regularPos = transform.position + transform.forward*localDistance;
			var smooth = Vector3.Lerp(smoothPosition, smoothOutPos, at);
			
			return Vector3.Lerp(smooth, regularPos, at);
		}
		
		// are we actually in the smooth going out part of the spline?
		if(!isLast && nextNode.smoothIn > 0 && distanceToNext - localDistance < nextNode.smoothIn) {
			// at rises from 0 where the blend starts to 1 at the segment end, where the result is
			// nextNode.smoothPosition. That is where the next segment starts, so the path stays
			// continuous.
			float at = 1 - (distanceToNext - localDistance) / nextNode.smoothIn;
			// constant speed transition from smoothPosition + (smoothOut * 0.5f) to smoothOut
			var regularPos = transform.position + transform.forward*localDistance;
			var smooth = Vector3.Lerp(nextNode.smoothInPos, nextNode.smoothPosition, at);
			return Vector3.Lerp(regularPos, smooth, at);
		}

		return transform.position + transform.forward*localDistance;
	}
	
	public Vector3 PathDirectionFromLocalPathPosition(float localDistance) {
		// path direction can be questionable at position 0 and last.
		// path direction will be used to define the Up Vector in WorldRotationFromLocalPathPosition()
		
		if(localDistance < 0) {
			if (!isFirst)
				return previousNode.PathDirectionFromLocalPathPosition(previousNode.distanceToNext + localDistance);
			else
				return PathDirectionFromLocalPathPosition(0);
		} else if (localDistance > this.distanceToNext) {
			if (!isLast)
				return nextNode.PathDirectionFromLocalPathPosition(localDistance - this.distanceToNext);
			else
				return PathDirectionFromLocalPathPosition(this.distanceToNext);
		}

		// Finite difference: one sample 2% of the segment length ahead, one 0.02 units behind,
		// which may fall on the previous segment.
		Vector3 p1, p2;
		
		p1 =  WorldPositionFromLocalPathPosition(localDistance + 0.02f*distanceToNext);
		p2 =  WorldPositionFromLocalPathPosition(localDistance - 0.02f);

		Vector3 dir = p1 - p2;

		// Both samples coincide on a last node or a zero-length segment, so the node's forward is
		// used instead.
		if(dir == Vector3.zero)
		{
			dir = this.transform.forward;
		}

		// to figure out the upvector relative to the forward direction we first need to rotate the direction vector
		// with the same rotations the path will be rotated with. then we can take the cross product with the upvector
		// to get the actual right vector.

		// pivot point actually should be the previous vertical heading axis

		float horizontalRot = this.horizontalRotation;
		float verticalRot = this.verticalRotation;

		// Applies the same interpolated horizontal and vertical turns as
		// WorldRotationFromLocalPathPosition, so the two methods agree on direction.
		if(!isLast)
		{
			float at = localDistance / this.distanceToNext;
			horizontalRot = Mathf.Lerp(this.horizontalRotation, nextNode.horizontalRotation, at);
			verticalRot = Mathf.Lerp(this.verticalRotation, nextNode.verticalRotation, at);
		}
		Vector3 upVec = transform.up;
		if(this.distanceToNext>0)
		{
			float at = localDistance / this.distanceToNext;
			upVec = Vector3.Lerp(transform.up, nextNode.transform.up, at);
		}
		Vector3 rightVec = Vector3.Cross(dir, upVec);

		Quaternion hqout = Quaternion.AngleAxis(horizontalRot, upVec);
		Quaternion vqout = Quaternion.AngleAxis(verticalRot, rightVec);
		dir = hqout*vqout*dir;
		
		return dir;
	}
	
	/// <summary>
	/// Leaves the first node untouched. The last node copies its predecessor's rotation. A middle
	/// node faces its outgoing segment, with up derived from the previous node's up.
	/// </summary>
	public void Straighten() {
		if(previousNode==null) return;
		
		if(nextNode==null) {
			transform.rotation = previousNode.transform.rotation;
			return;
		} else {
			Vector3 indir = this.transform.position - previousNode.transform.position;
			Vector3 outdir = nextNode.transform.position - this.transform.position;
			Vector3 right = Vector3.Cross(previousNode.transform.up, outdir);
			Vector3 up = Vector3.Cross(outdir, right);
			float angle = Vector3.Angle(indir, outdir);
			if(angle<90)
				transform.rotation = Quaternion.LookRotation(outdir, up);
			else
				transform.rotation = Quaternion.LookRotation(outdir, up);
		}
	}
	
	public void ChainInit() {
		Init();
		
		var next = nextNode;
		// Stops at the chain's end or when a closed loop returns to this node, so each node is
		// initialized once per call.
		while(next && next != this) {
			next.Init();
			next = next.nextNode;
		}
	}
}
