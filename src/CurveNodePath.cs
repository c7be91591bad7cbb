/*
 * Keeps an ordered list of curve nodes linked by next and previous references, built by walking
 * that chain from a start node. It answers queries in both directions: from a distance along the
 * path to a position, rotation, direction or frame, and from a world position to the nearest node
 * plus a local offset. Each node's distanceFromFirst, the running length set by Initialize, drives
 * every distance query, so Initialize must run before them. Distances are clamped on open paths
 * and wrapped on circular ones, then handed to the first node. Closest-point queries pick a node
 * by a coarse scan and then compare it with one neighbour.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurveNodePath : MonoBehaviour
{
	/// <summary>
	/// Raised at most once, from OnDestroy, which then clears the subscriber list.
	/// </summary>
	public event System.Action OnDestroyed;
	public List<CurveNode> nodes = new List<CurveNode>();

	public bool isCircular
	{
		// Initialize appends the node the chain loops back to as a closing entry, so this is true
		// when that node is the start node.
		get { return this.lastNode == this.firstNode; }
	}

	public CurveNode lastNode
	{
		get { return this.nodes.Count == 0 ? null : this.nodes[this.nodes.Count - 1]; }
	}

	public CurveNode firstNode 
	{
		get { return this.nodes == null ? null : this.nodes.Count == 0 ? null : this.nodes[0]; }
	}

	public void Add(CurveNode node)
	{
		this.nodes.Add( node );
	}

	public bool Contains(CurveNode node)
	{
		return this.nodes.Contains( node );
	}

	public float pathLength
	{
		// On a closed loop, Initialize sets the closing entry's distanceFromFirst to the full loop
		// length, so that length is returned here.
		get { return this.nodes.Count == 0 ? 0f : this.lastNode.distanceFromFirst; }
	}

	/// <summary>
	/// Refines an earlier result for oldNode instead of searching the whole path. It measures
	/// against oldNode's segment and one neighbour's segment, then keeps the nearer. Each
	/// measurement packs the distance in x and the local position along the segment in y.
	/// </summary>
	public void GetAdjustedClosestPathInfo(Vector3 worldPosition, float oldLocalPathPos, CurveNode oldNode, out float distance, out float localPathPos, out CurveNode newNode)
	{
		var testOldNode = oldNode;
		var nodeOld = testOldNode.DistanceToNodePathExpensive(worldPosition);
		var nodeNew = new Vector2(-1f, -1f);
		CurveNode newCurveNodeTest = null;
		// Worked example: with distanceToNext 10 and a local position of 6, which is past the
		// halfway point of 5, the start of the next node's segment is tested. At a local position
		// of 4, the end of the previous node's segment is tested instead.
		if (testOldNode.nextNode != null && nodeOld.y > testOldNode.distanceToNext * 0.5f) {

			nodeNew = testOldNode.nextNode.DistanceToNodePathExpensiveBeginning (worldPosition);
			newCurveNodeTest = testOldNode.nextNode;

		} else if (testOldNode.previousNode != null) {
			
			nodeNew = testOldNode.previousNode.DistanceToNodePathExpensiveEnd (worldPosition);
			newCurveNodeTest = testOldNode.previousNode;

		}

		// The comparison is strict, so a tie keeps the old node.
		if (newCurveNodeTest != null && nodeNew.x < nodeOld.x) {

			distance = nodeNew.x;
			localPathPos = nodeNew.y;
			newNode = newCurveNodeTest;

		} else {

			distance = nodeOld.x;
			localPathPos = nodeOld.y;
			newNode = testOldNode;
		}
			
	}


	/// <summary>
	/// The coarse pass measures against straight chords between node positions, not the curves. A
	/// single lookup measurement then follows, with no neighbour comparison.
	/// </summary>
	public void GetClosestPathInfoFaster(Vector3 worldPosition, out float distance, out float localPathPos, out CurveNode node)
	{
		//This will return the closest node in the path of the query position.
		CurveNode closest = null;
		float closestNodeSqrDist = float.PositiveInfinity;
		float discard = 0;
		foreach (var item in this.nodes) 
		{
			// A node with no next node ends the scan, since it has no segment to measure.
			if (item.nextNode == null)
				break;
			
			var tempPos = MathUtils.ClosestPtPointSegment (worldPosition, item.transform.position, item.nextNode.transform.position, ref discard);
			var sqrDist = Vector3.SqrMagnitude (tempPos - worldPosition);

			if (sqrDist < closestNodeSqrDist) {
				closest = item;
				closestNodeSqrDist = sqrDist;
			}

		}
			
		var resultTest = closest.DistanceToNodePathLookUp(worldPosition);
		distance = resultTest.x;
		localPathPos = resultTest.y;
		node = closest;

		return;
	}

	/// <summary>
	/// Uses the same chord scan as GetClosestPathInfoFaster. It then applies the neighbour
	/// refinement of GetAdjustedClosestPathInfo, with lookup measurements for both the chosen node
	/// and its neighbour.
	/// </summary>
	public void GetClosestPathInfoLookup(Vector3 worldPosition, out float distance, out float localPathPos, out CurveNode node)
	{
		
		//This will return the closest node in the path of the query position.
		var closestNodeSqrDist = -1f;
		CurveNode closest = null;
		float discard = 0;
		for (int i = 0; i < this.nodes.Count; i++) 
		{
			if (this.nodes[i].nextNode == null)
				break;
			
			var tempPos = MathUtils.ClosestPtPointSegment (worldPosition, this.nodes[i].transform.position, this.nodes[i].nextNode.transform.position, ref discard);
			var sqrDist = Vector3.SqrMagnitude (tempPos - worldPosition);

			// -1 marks that no candidate has been chosen yet. Squared distances are never
			// negative, so the first segment scanned always becomes the first candidate.
			if (closestNodeSqrDist == -1f || sqrDist < closestNodeSqrDist )
			{
				closest = this.nodes[i];	
				closestNodeSqrDist = sqrDist ;
			}
		}



		//from that node, check the distance with a look up table.
		var resultTest = closest.DistanceToNodePathLookUp(worldPosition);



		var oldNode = closest;
		var nodeOld = resultTest;
		var nodeNew = new Vector2(-1f, -1f);
		CurveNode newCurveNodeTest = null;
		if (oldNode.nextNode != null && nodeOld.y > oldNode.distanceToNext * 0.5f) {
			
			nodeNew = oldNode.nextNode.DistanceToNodePathLookUp (worldPosition);
			newCurveNodeTest = oldNode.nextNode;
			
		} else if (oldNode.previousNode != null) {

			nodeNew = oldNode.previousNode.DistanceToNodePathLookUp (worldPosition);
			newCurveNodeTest = oldNode.previousNode;

		}

		if (newCurveNodeTest != null && nodeNew.x < nodeOld.x) {

			distance = nodeNew.x;
			localPathPos = nodeNew.y;
			node = newCurveNodeTest;

		} else {

			distance = nodeOld.x;
			localPathPos = nodeOld.y;
			node = oldNode;
		}


	}
		
	/// <summary>
	/// Scans every node by its straight-line distance, then measures the winner and one neighbour
	/// with the expensive query, using the same halfway rule as the other closest-point methods.
	/// </summary>
	public void GetClosestPathInfo(Vector3 worldPosition, out float distance, out float localPathPos, out CurveNode node)
	{
		var closestNodeDist = -1f;
		CurveNode closest = null;

		for (int i = 0; i < this.nodes.Count; i++) 
		{
			var dist = this.nodes[i].DistanceToStraightLineNodePath(worldPosition);
			if (closestNodeDist == -1f || dist < closestNodeDist )
			{
				closest = this.nodes[i];	
				closestNodeDist = dist ;
			}
		}

		var resultDef = closest.DistanceToNodePathExpensive(worldPosition);

		var oldNode = closest;
		var nodeOld = resultDef;
		var nodeNew = new Vector2(-1f, -1f);
		CurveNode newCurveNodeTest = null;
		if (oldNode.nextNode != null && nodeOld.y > oldNode.distanceToNext * 0.5f) {

			nodeNew = oldNode.nextNode.DistanceToNodePathExpensive (worldPosition);
			newCurveNodeTest = oldNode.nextNode;

		} else if (oldNode.previousNode != null) {

			nodeNew = oldNode.previousNode.DistanceToNodePathExpensive (worldPosition);
			newCurveNodeTest = oldNode.previousNode;

		}

		if (newCurveNodeTest != null && nodeNew.x < nodeOld.x) {

			distance = nodeNew.x;
			localPathPos = nodeNew.y;
			node = newCurveNodeTest;

		} else {

			distance = nodeOld.x;
			localPathPos = nodeOld.y;
			node = oldNode;
		}
	}

	/// <summary>
	/// Picks the node with GetClosestNode, draws a debug line from that node to the query point,
	/// and lets the node convert the point to a path position.
	/// </summary>
	public float GetClosestPathPosition(Vector3 worldPosition)
	{
		CurveNode node = this.GetClosestNode( worldPosition );
		Debug.DrawLine(node.transform.position, worldPosition, Color.red);

		return node.ClosestPathPosition( worldPosition );
	}
	
	public CurveNode GetClosestNode( Vector3 worldPosition )
	{
		// Indexing nodes[0] means an empty list throws here.
		var minDist = this.nodes[0].DistanceToNodePath( worldPosition );
		var idx = 0;

		for ( int i = 1; i < this.nodes.Count; i++ ) 
		{
			var dist = this.nodes[i].DistanceToNodePath( worldPosition );
			// The comparison is strict, so on equal distances the lowest index wins.
			if ( dist < minDist ) 
			{
				idx = i;
				minDist = dist;
			}
		}

		return this.nodes[idx];
	}

	public Vector3 PositionOnPath(float distance)
	{
		// Worked example: an open path of length 50 turns 60 into 50 and -5 into 0. A circular
		// path of length 50 turns 60 into 10.
		if (isCircular == false) {
			distance = Mathf.Clamp (distance, 0f, pathLength);
		} else {
			distance = MathUtils.PositiveModulo (distance, pathLength);
		}
			
		// Whole-path distances go to the first node, which resolves them along the chain.
		return this.firstNode.WorldPositionFromLocalPathPosition(distance);
	}

	public Quaternion RotationOnPath(float distance)
	{
		if (isCircular == false) {
			distance = Mathf.Clamp (distance, 0f, pathLength);
		} else {
			distance = MathUtils.PositiveModulo (distance, pathLength);
		}			
		return this.firstNode.WorldRotationFromLocalPathPosition(distance);
	}

	public Matrix4x4 MatrixOnPath(float distance)
	{
		if (isCircular == false) {
			distance = Mathf.Clamp (distance, 0f, pathLength);
		} else {
			distance = MathUtils.PositiveModulo (distance, pathLength);
		}		
		var pos = this.PositionOnPath( distance );
		var rot = this.RotationOnPath( distance );
		// The new matrix is all zeros. Columns 0 to 2 get the rotated axes with w 0, and column 3
		// gets the position with w 1, giving a local-to-world frame at that distance.
		var m = new Matrix4x4();
		m.SetColumn(0,rot*Vector3.right);
		m.SetColumn(1,rot*Vector3.up);
		m.SetColumn(2,rot*Vector3.forward);
		m.SetColumn(3,new Vector4(pos.x,pos.y,pos.z,1f));
		return m;
	}

	public Vector3 ForwardVectorOnPath(float distance)
	{
		if (isCircular == false) {
			distance = Mathf.Clamp (distance, 0f, pathLength);
		} else {
			distance = MathUtils.PositiveModulo (distance, pathLength);
		}			
		return this.firstNode.PathDirectionFromLocalPathPosition(distance);
	}

	public CurveNode NodeAtDistance(float distance)
	{
		if (isCircular == false) {
			distance = Mathf.Clamp (distance, 0f, pathLength);
		} else {
			distance = MathUtils.PositiveModulo (distance, pathLength);
		}			
		// Exact endpoints are returned before the loop, so 0 gives the first node and the full
		// length gives the last entry.
		if( distance == 0f ) return this.firstNode;
		if( distance == this.pathLength ) return this.lastNode;

		for( int i = 0; i < this.nodes.Count - 1; i++ ) 
		{
			// Returns the node whose segment holds the distance. Worked example: with nodes at 0,
			// 10 and 25, a distance of 12 skips nodes[0] (10 < 12) and returns nodes[1] (25 >=
			// 12). A distance of exactly 10 returns nodes[0], because a boundary goes to the
			// earlier node.
			if( this.nodes[i].nextNode.distanceFromFirst >= distance )
				return this.nodes[i];
		}

		Debug.LogError( "PATH NodeAtDistance IS SOMEHOW NOT RETURNING A NODE. Check initialization methods." );
		return null;
	}

	/// <summary>
	/// Rebuilds the list by following nextNode from startNode. Each node is renamed by its index
	/// and given a running distance and a back-reference to this path. The walk stops when the
	/// chain ends or reaches a node already listed.
	/// </summary>
	public void Initialize( CurveNode startNode)
	{
		if (startNode == null) 
		{
			Debug.Log("Node path " + name + " contains no start node. Please remove", this);
			return;
		}
		
		this.nodes.Clear();

		startNode.ChainInit();

		startNode.name = "0_curveNode";

		this.Add( startNode );
		
		startNode.distanceFromFirst = 0f;
		
		startNode.path = this;
		
		int testIndex = 1;
		CurveNode next = startNode.nextNode;
		while (next && !this.Contains( next ))
		{
			next.name = string.Format ("{0}_curveNode", testIndex);
			// Running length: the previous node's start plus its segment length. Worked example: 0
			// + 10 gives 10, then 10 + 15 gives 25.
			next.distanceFromFirst = next.previousNode.distanceFromFirst + next.previousNode.distanceToNext;
			this.Add( next );
			
			next.path = this;
			
			next = next.nextNode;
			testIndex++;
		}
        // A non-null next here means the chain looped onto a listed node. That node is appended
        // again as the closing entry, with the loop length as its distance.
        if (next && nodes.Count > 1)
        {
            next.distanceFromFirst = next.previousNode.distanceFromFirst + next.previousNode.distanceToNext;
            this.Add(next);
        }
	}

    public void Straighten()
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].Straighten();
        }
    }

	void OnSectionReset()
	{		
		if(nodes.Count == 0)
		{
			Debug.Log("Node path " + name + " contains no nodes. Please remove", this);
			return;
		}
		
		// Rebuilds from whatever node currently sits first.
		Initialize(nodes[0]);
	}

	/// <summary>
	/// Calls each node's Awake directly. The traverser calls this method whenever it takes a path.
	/// </summary>
	internal void SetTransforms()
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			nodes[i].Awake();
		}
	}

	void OnDestroy()
	{
		if(OnDestroyed != null)
			OnDestroyed();

		OnDestroyed = null;
	}
}
