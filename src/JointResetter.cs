/*
 * Records the poses of jointed bodies that hang from each kinematic body under this object, and
 * puts them back on request. Awake runs AnalyzeRigs and then registers for ResetRigs messages,
 * which call Reset. Reset rebuilds every stored pose from its root's current transform and zeroes
 * the body's velocities.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;

public partial class JointResetter : MonoBehaviour {
	[System.Serializable]
	public class Rig {
		public GameObject root;
		public List<RigInfo> elements = new List<RigInfo>();
		private StickToTransform sticky;
		/// <summary>
		/// The root's StickToTransform, if it has one, is updated before the elements, so they are
		/// placed against the root as it stands after that update.
		/// </summary>
		public void Reset() {
			sticky = root.GetComponent<StickToTransform>();
			if (sticky) {
				sticky.DoUpdate();
			}
			for (int e = 0; e < elements.Count; e++) {
				// The list indexer returns a copy of the struct, but Reset writes only through its
				// stored references, so the real transform still moves.
				elements[e].Reset();
			}
		}
	}
	
	[System.Serializable]
	public struct RigInfo {
		public Transform Parent;
		public Vector3 relativePosition;
		public Quaternion relativeRotation;
		public Rigidbody rigidbody;
		public Transform rigTransform;
		
		public RigInfo(Joint joint, Transform parent) {
			Parent = parent;
			rigTransform = joint.gameObject.transform;
			rigidbody = joint.gameObject.GetComponent<Rigidbody>();
			// The pose is stored in the parent's space, so Reset gives back the recorded pose
			// exactly when the parent has not moved.
			relativePosition = parent.InverseTransformPoint(rigTransform.position);
			relativeRotation = Quaternion.Inverse(parent.rotation) * rigTransform.rotation;
		}
		
		public void Reset() {
			rigTransform.position = Parent.TransformPoint(relativePosition);
			rigTransform.rotation = Parent.rotation * relativeRotation;
			if (rigidbody != null) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}
		}
		
		public static Transform IterateToParent(Joint joint) {
			Transform parent = joint.connectedBody != null ? joint.connectedBody.transform : null;
			HashSet<Transform> visited = new HashSet<Transform>();
			
			// Stops when the chain leads back to the starting joint or to a transform already
			// passed, so a loop returns that transform instead of spinning forever; a joint with
			// no connected body ends the chain with null.
			while(parent != null && parent != joint.transform && visited.Add(parent)) {
				Joint parentJoint = parent.GetComponent<Joint>();
				if (parentJoint != null) {
					parent = parentJoint.connectedBody != null ? parentJoint.connectedBody.transform : null;
				} else {
					// The first transform in the chain without a Joint ends the walk. If joint A
					// connects to B and B's joint connects to R, which has no Joint, the result is
					// R.
					return parent;
				}
			}
			
			return parent;
		}
	}
	
	
	public List<Rig> Rigs = new List<Rig>();
		
	public void Reset() {
		for (int f = 0; f < Rigs.Count; f++) {
			Rigs[f].Reset();
		}
	}
	
	void Awake() {
		AnalyzeRigs();
		MessageSystem.Register<ResetRigs>((ResetRigs message) => { Reset(); }, gameObject);
		
	}
	
	public Rig GetRigForJoint(Joint joint) {
		Transform root = RigInfo.IterateToParent(joint);
		
		for (int r = 0; r < Rigs.Count; r++) {
			if (Rigs[r].root.transform == root) {
				return Rigs[r];
			}
		}
		
		// A joint whose chain ends at null, or at a transform that is not a rig root, belongs to
		// no rig.
		return null;
	}
	#region Buttons
	
	public void AnalyzeRigs() {
		Rigs.Clear();
		
		// Only active components are found here, this object's own included; clearing the list
		// first stops a rerun from duplicating rigs.
		Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
		
		for (int i = 0; i < rbs.Length; i++) {
			if (rbs[i].isKinematic) {
				
				Rigs.Add(new Rig() { root = rbs[i].gameObject});
			}
		}
		
		Joint[] joints = GetComponentsInChildren<Joint>();
		
		for (int j = 0; j < joints.Length; j++) {
			Rig rigLeaf = GetRigForJoint(joints[j]);
			if (rigLeaf != null) {
				rigLeaf.elements.Add(new RigInfo(joints[j], rigLeaf.root.transform));
			}
		}
	}
	#endregion
}
