// Stand-in for UnityEngine.Transform: keeps the hierarchy (parent, ordered children) and the local position,
// rotation and scale, and works out the world values from them. Reparenting tells EngineLoop when it changes
// whether the moved objects are active.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform)
				return;
			bool was = gameObject.IsLive;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			EngineLoop.ActivationChanged(gameObject, was);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>
		/// Multiplies the scales down the chain and ignores rotation, whereas Unity's value also
		/// reflects skew from rotated, non-uniformly scaled parents.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (parentTransform == null ? point : parentTransform.InverseTransformPoint(point)) - localPosition;
			p = Quaternion.Inverse(localRotation) * p;
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		/// <summary>Turns about the axis in local space (the game names no other Space).</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}
}
