/*
 * Turns child meshes whose names start with findWithPrefix into oriented marker transforms, then
 * links nearby markers into a graph for gizmo display. FindAll hides each matching renderer and
 * reads the first three vertices of its mesh in world space. It ranks those vertices by their UV
 * x+y, highest first, and places a marker on the top vertex, facing away from the midpoint of the
 * other two. BuildNodeGraph reads _triList, so it needs FindAll to have run first. It connects
 * every pair of markers that are closer than archRadius. OnDrawGizmos draws the markers' forward
 * rays and the graph links when the debug flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindTriangleTransforms : MonoBehaviour
{
	public bool debugNodePoints;
	public bool debugNodeLinks;
	
	[SerializeField]
	public GameObject _container;
	[SerializeField]
	public GameObject[] _triList;

	public string findWithPrefix = "monkey_";
	public float archRadius = 6.0f;
	
	private readonly List<MeshFilter> _list = new List<MeshFilter>(0);

	[ContextMenu("Find All")]
	void FindAll()
	{
		// Running FindAll again destroys the earlier container together with its markers before
		// building new ones.
		if(_container != null)
		{
			DestroyImmediate(_container);
			_list.Clear();	
		}
		
		MeshFilter[] meshfilters = MeshUtilities.GetChildMeshFilters (transform);
		for (int i = 0 ; i < meshfilters.Length; i++) 
		{
			if (meshfilters[i].name.StartsWith(findWithPrefix))
			{
				meshfilters[i].GetComponent<Renderer>().enabled = false;
				_list.Add(meshfilters[i]);
			}
		}

		_container = new GameObject("TriangleTransforms");
		_container.transform.parent = transform;
		_container.transform.localPosition = Vector3.zero;
		_container.transform.localRotation = Quaternion.identity;
		_triList = new GameObject[_list.Count];

		Mesh mesh;
		Vector3[] verts = new Vector3[3];
		for (int tri = 0 ; tri < _list.Count; tri++) 
		{
			mesh = _list[tri].sharedMesh;
			// Only vertices 0 to 2 are read, so each mesh is treated as one triangle. The mesh
			// needs at least three vertices and three UVs.
			verts[0] = _list[tri].transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[0]);
			verts[1] = _list[tri].transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[1]);
			verts[2] = _list[tri].transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[2]);

			// The comparisons read UV sums that are swapped together with the verts copies.
			Vector2[] uvs = mesh.uv;
			float[] uvSum = new float[3];
			for (int i = 0 ; i < 3; i ++)
				uvSum[i] = uvs[i].x + uvs[i].y;
			// Two passes of adjacent swaps fully sort three items in descending order. For
			// example, sums 0,1,2 become 1,2,0 after the first pass and 2,1,0 after the second.
			for (int pass = 0 ; pass < 2; pass ++)
			for (int i = 0 ; i < 2; i ++) 
			{
				if (uvSum[i] < uvSum[i+1])
				{
					// These three lines swap verts[i] and verts[i+1] using sums and differences
					// instead of a temporary variable.
					verts[i] += verts[i+1];
					verts[i+1] = verts[i] - verts[i+1];
					verts[i] -= verts[i+1];
					float s = uvSum[i];
					uvSum[i] = uvSum[i+1];
					uvSum[i+1] = s;
				}
			}

			// Forward points from the midpoint of vertices 1 and 2 towards vertex 0. The up hint
			// is the negated cross product of forward with the edge from vertex 2 to vertex 1.
			// LookRotation uses that hint only as far as it is perpendicular to forward.
			Vector3 p0 = Vector3.Normalize(verts[0] - (verts[1]+verts[2])*0.5f);
			Vector3 p1 = Vector3.Normalize(verts[1] - verts[2]);
			Vector3 p2 = Vector3.Cross (p0, p1);

			GameObject marker = new GameObject("Tri: " + tri);
			marker.transform.parent = _container.transform;
			marker.transform.position = verts[0];
			Quaternion rot = Quaternion.identity;
			rot.SetLookRotation(p0, -p2);
			marker.transform.rotation = rot;
			_triList[tri] = marker;
		}
	}
	
	[System.Serializable]
	class NodeLink
	{
		public Vector3 position;
		public Vector3 direction;
		public List<NodeLink> links;
	}
	
	private NodeLink[] nodeGraph = new NodeLink[0];
	
	void OnDrawGizmos()
	{
		if (debugNodePoints && _triList.Length > 0 )
		{
			for (int i = 0 ; i < _triList.Length ; i ++)
			{
				if (_triList[i] != null)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawLine (_triList[i].transform.position, _triList[i].transform.position + _triList[i].transform.forward * 15f);
				}
			}
		}
		
		if (debugNodeLinks && nodeGraph.Length > 0)
		{
			for (int o = 0 ; o < nodeGraph.Length ; o ++)
			{
				for (int r = 0 ; r < nodeGraph[o].links.Count ; r ++)
				{
					Gizmos.color = Color.magenta;
					Gizmos.DrawLine (nodeGraph[o].position, nodeGraph[o].links[r].position);
				}
			}
		}
	}
	
	[ContextMenu ("Build Node Graph")]
	void BuildNodeGraph()
	{
		if (_triList.Length == 0)
		{
			Debug.Log ("No triangle List exists!");
			return;
		}
		
		// All nodes are created first so that the links below can refer to any of them.
		nodeGraph = new NodeLink[_triList.Length];
		
		for (int i = 0 ; i < _triList.Length ; i ++)
		{
			NodeLink node = new NodeLink();
			node.position = _triList[i].transform.position;
			node.direction = _triList[i].transform.forward;
			node.links =  new List<NodeLink>(0);
			nodeGraph[i] = node;
		}
		
		
		int linkCount = 0;
		for (int i = 0 ; i < nodeGraph.Length ; i ++)
		{
			// j also visits i itself, so each node links to itself, and each close pair is linked
			// in both directions. For example, two markers 4 apart with archRadius 6 give a
			// linkCount of 4.
			for (int j = 0 ; j < nodeGraph.Length ; j ++)
			{
				float dist = Vector3.Distance(nodeGraph[i].position, nodeGraph[j].position);
				if (dist < archRadius) 
				{
					nodeGraph[i].links.Add(nodeGraph[j]);
					linkCount ++;
				}
			}
		}

		Debug.Log ("total links " + linkCount);

	}
}
