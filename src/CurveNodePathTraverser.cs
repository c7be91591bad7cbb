/*
 * Tracks a place on a CurveNodePath as an active node plus an offset from that node. It converts
 * that pair to a whole-path distance, a world position, a rotation or a direction by delegating to
 * the path. Setting activeNode always resets the offset to zero, so the node must be set before
 * the offset.
 */
using UnityEngine;

public class CurveNodePathTraverser
{
	public CurveNodePath path;
	private float _activeNodePosition; //distance from active node
	private CurveNode _activeNode;

    public CurveNodePathTraverser(CurveNodePath path)
	{
		this.path = path;
		path.SetTransforms ();
		this.activeNode = path.firstNode; //also sets activeNodePos to zero.
	}

	public float activeNodePosition
	{
		get{return _activeNodePosition;}
		protected set{ _activeNodePosition = value;}
	}
		
	public float pathPosition
	{
		// Worked example: an active node at distance 25 with an offset of 3 gives 28.
		get{return this._activeNode.distanceFromFirst + _activeNodePosition; }
		set{
			float dist = value;
			// The node is assigned first because that assignment zeroes the offset, which the next
			// line then overwrites.
			this.activeNode = path.NodeAtDistance(dist);
			this.activeNodePosition = dist - this.activeNode.distanceFromFirst;
		}
	}

	public Vector3 pathWorldPosition
	{
		get
		{
			// A straight-line estimate along the active node's forward axis, not a point on the
			// curve.
			return this._activeNode.transform.position + _activeNode.transform.forward * _activeNodePosition; 
		}
	}

	public CurveNode activeNode
	{
		get{return this._activeNode;}
		set{
			_activeNode = value;
			_activeNodePosition = 0;
		}
	}

	public float pathLength { get { return path.pathLength; } }

	public virtual void FindClosestFromWorldPosition(Vector3 worldPosition)
	{
		float dist, localLength;
		CurveNode newNode;
		// Uses the lookup search with neighbour refinement, then stores its node and local offset
		// in that order.
		path.GetClosestPathInfoLookup( worldPosition, out dist, out localLength, out newNode);

		activeNode = newNode;
		activeNodePosition = localLength;
	}

	public Vector3 CurrentWorldPosition()
	{
		return CurrentWorldPosition(0f);
	}
	public Vector3 CurrentWorldPosition(float offset)
	{
		return this.path.PositionOnPath( pathPosition + offset );
	}
	
	public Quaternion CurrentWorldRotation()
	{
		return CurrentWorldRotation(0f);
	}
	
	public Quaternion CurrentWorldRotation(float offset)
	{
		return this.path.RotationOnPath( this.pathPosition + offset );
	}

	public Vector3 CurrentPathDirection(float offset)
	{
		return this.path.ForwardVectorOnPath( this.pathPosition + offset );
	}	

	public void SetNewPath( CurveNodePath path )
	{
		this.path = path;
		path.SetTransforms ();
		this.activeNode = path.firstNode; //also sets activeNodePos to zero.
		_activeNodePosition = 0;
	}
}
