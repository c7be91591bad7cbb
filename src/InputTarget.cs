/*
 * Tracks scene objects that input can aim at and picks the best one by a sphere, a cone or
 * closeness to a screen point. Each target joins a global list on Start and a per-type list while
 * enabled, and every static query scans only the per-type list for the requested type. Update
 * projects each target to screen space, so screen-based queries use the position from the latest
 * Update. Cone queries write a score into each candidate's conePriority, which priority adds to
 * extraPriority.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;

public class InputTarget : MonoBehaviour {
	/// <summary>
	/// Holds every started target until it is destroyed; disabling a target does not remove it.
	/// </summary>
	public static List<InputTarget> allTargets = new List<InputTarget>();

	private float _extraPriority;
	public Transform inputTransform;
	public float extraAimingAngle;
	public float targetSizeAddedInches;
	public TargetType targetType;
	public GameObject leftTentacleTipHandle;
	public GameObject rightTentacleTipHandle;

	public Vector3 screenPosition;

	public GameObject messageReceiver;

	/// <summary>
	/// Per-type lists of enabled targets, filled and emptied by OnEnable and OnDisable.
	/// </summary>
	public static List<InputTarget> renderedCreatureTargets = new List<InputTarget>();
	public static List<InputTarget> renderedTentacleMagnetTargets = new List<InputTarget> ();

	public bool isInvincible;

	public bool allreadyTargeted;

	/// <summary>
	/// Stays -1 until a cone query scores this target, then keeps the last score written.
	/// </summary>
	protected float conePriority = -1f;

	public List<InputTarget> throwTargetsInRange = new List<InputTarget> ();

	public enum TargetType {
		Creature,
		TentacleMagnet
	};

	public float extraPriority { 
		get { 
			return _extraPriority;
		}
		set {
			_extraPriority = value;
		}
	}

	/// <summary>
	/// For example, a cone score of 5 with extraPriority 2 gives 7.
	/// </summary>
	public float priority {
		get { 
			return conePriority + extraPriority;
		}
	}

	/// <summary>
	/// Falls back to this object only when nothing was assigned, so later code can use both fields
	/// without null checks.
	/// </summary>
	void Awake() {
		if (inputTransform == null) {
			inputTransform = gameObject.transform;
		}
		if (messageReceiver == null) {
			messageReceiver = this.gameObject;
		}
	}

	void Start() {

		allTargets.Add(this);
		// Unity already runs OnEnable before Start, so this second call depends on the Contains
		// guards to avoid duplicate entries.
		OnEnable();

	}

	void OnSetInvincible(bool isInvincible) {
		this.isInvincible = isInvincible;
	}

	void OnEnable() {
		if (targetType == InputTarget.TargetType.Creature) {
			if (!renderedCreatureTargets.Contains(this)) {
				renderedCreatureTargets.Add(this);
			}
		}
		if (targetType == InputTarget.TargetType.TentacleMagnet) {
			if (!renderedTentacleMagnetTargets.Contains(this)) {
				renderedTentacleMagnetTargets.Add(this);
			}
		}
	}

	/// <summary>
	/// The list removed from follows the current targetType, so it must match the type the target
	/// was added under.
	/// </summary>
	void OnDisable() {
		if (targetType == InputTarget.TargetType.Creature) {
			renderedCreatureTargets.Remove(this);
		}
		if (targetType == InputTarget.TargetType.TentacleMagnet) {
			renderedTentacleMagnetTargets.Remove(this);
		}
	}

	void OnDestroy() {

		allTargets.Remove(this);
	}

	void Update() {

		// The z component is the camera depth, which GetTargetSizeRadiusInches uses.
		screenPosition = MainCamera.Instance.WorldToScreenPoint(inputTransform.position);

	}



	public void RipEye(GameObject tentacleTip) {
		// DontRequireReceiver means a receiver without an OnRipEye handler raises no error.
		messageReceiver.SendMessage("OnRipEye", tentacleTip, SendMessageOptions.DontRequireReceiver);
	}


	/// <summary>
	/// Returns the nearest eligible target inside the radius with a clear line to position, or
	/// null; -1 marks that no target has been found yet.
	/// </summary>
	public static InputTarget GetBestTargetInSphere(Vector3 position, float radius, TargetType type, LayerMask obstructingLayers) {
		InputTarget bestTarget = null;
		List<InputTarget> targets = null;
		if (type == InputTarget.TargetType.Creature) {
			targets = renderedCreatureTargets;
		}
		if (type == InputTarget.TargetType.TentacleMagnet) {
			targets = renderedTentacleMagnetTargets;
		}
		float bestTargetSqrDistance = -1;
		for (int i = 0; i < targets.Count; i++) {
			if (!targets[i].isInvincible && !targets[i].allreadyTargeted) { 
				float sqrDistance = (targets[i].inputTransform.position - position).sqrMagnitude;
				// Squared distances are compared, so a radius of 3 accepts a squared distance up
				// to 9.
				if (sqrDistance <= radius.Squared()) {
					RaycastHit hit = new RaycastHit ();
					// Check if line of sight on target is blocked
					if (!Physics.Linecast (targets[i].inputTransform.position, position, out hit, obstructingLayers.value)) {
						// Only a strictly closer target replaces the current best, so on ties the
						// earlier list entry wins.
						if (bestTargetSqrDistance == -1 || sqrDistance < bestTargetSqrDistance) {
							bestTarget = targets [i];
							bestTargetSqrDistance = sqrDistance;
						}
					}
				}
			}
		}
		return bestTarget;
	}

	/// <summary>
	/// The best input target in a cone. Returns null when there are none.
	/// </summary>
	public static InputTarget GetBestTargetInCone(out float angularPrecision, Vector3 fromPos, Vector3 direction, float angle, float distanceOffset, float distance, TargetType type, float preferClosest) {
		// Stays -1 when the method returns null.
		angularPrecision = -1;
		InputTarget bestTarget = null;
		float bestTargetPriority = -1f;
		List<InputTarget> targets = null;
		if (type == InputTarget.TargetType.Creature) {
			targets = renderedCreatureTargets;
		}
		if (type == InputTarget.TargetType.TentacleMagnet) {
			targets = renderedTentacleMagnetTargets;
		}
		Debug.DrawRay (fromPos, direction.normalized * distance, Color.green);
		for (int i = 0; i < targets.Count; i++) {
			float tempAngularPrecision;
			if (!targets[i].isInvincible) { 
				if (!targets[i].allreadyTargeted) { 
					if (MathUtils.CheckCone (fromPos, direction, angle + targets [i].extraAimingAngle, distanceOffset, distance, targets [i].inputTransform.position, out tempAngularPrecision)) {
						// GetTargetConePriority repeats the cone test and overwrites
						// tempAngularPrecision with the angle used for the score.
						targets[i].conePriority = targets[i].GetTargetConePriority (out tempAngularPrecision, fromPos, direction, angle, distanceOffset, distance, preferClosest);
						// Ranking uses priority, so extraPriority can let a wider or farther
						// target win.
						if (bestTargetPriority == -1f || targets [i].priority > bestTargetPriority) {
							bestTarget = targets [i];
							bestTargetPriority = targets [i].priority;
							angularPrecision = tempAngularPrecision;
						}
					}
				}
			}
		}
		return bestTarget;
	}

	public static InputTarget GetClosestTarget(Vector2 screenPosition, Vector3 distanceOrigin, TargetType type) {
		// Weighs screen and world distance equally and applies no distance limits.
		return GetClosestTarget (screenPosition, distanceOrigin, type, 1f, float.MaxValue, float.MaxValue);
	}

	public static InputTarget GetClosestTarget(Vector2 screenPosition, Vector3 distanceOrigin, TargetType type, float preferClosest, float maxDistance, float maxViewportDistance) {
		InputTarget closestTarget = null;
		float closestTargetDistance = -1;
		List<InputTarget> targets = null;
		if (type == InputTarget.TargetType.Creature) {
			targets = renderedCreatureTargets;
		}
		if (type == InputTarget.TargetType.TentacleMagnet) {
			targets = renderedTentacleMagnetTargets;
		}
		for (int i = 0; i < targets.Count; i++) {
			Vector2 distanceVector = (Vector2)targets[i].screenPosition - screenPosition;
			// Converted to inches so it can be compared with the inch-based tap radius.
			Vector2 distanceVectorInches = ScreenTools.ScreenPixelsToInches (distanceVector);
			if (!targets[i].isInvincible) {
				if (distanceVectorInches.magnitude < targets[i].GetTargetSizeRadiusInches())
				{
					float distanceFromScreenPosition = distanceVector.magnitude;
					float distanceFromOrigin = (targets [i].inputTransform.position - distanceOrigin).magnitude;
					// maxViewportDistance is measured in screen pixels, not inches.
					if (distanceFromScreenPosition > maxViewportDistance) {
						continue;
					}
					if (distanceFromOrigin > maxDistance) {
						continue;
					}
					// Lower is better; 20 pixels and 5 world units with preferClosest 1 give 2005.
					float distance = distanceFromScreenPosition * 100f + distanceFromOrigin * preferClosest;
					if (closestTargetDistance == -1 || distance < closestTargetDistance) {
						closestTarget = targets [i];
						closestTargetDistance = distance;
					}
				}
			}
		}
		return closestTarget;
	}

	public float GetTargetConePriority(out float angleFromCenter, Vector3 fromPos, Vector3 direction, float angle, float distanceOffset, float distance, float preferClosest) {

		float distanceFromOrigin = (inputTransform.position - fromPos).magnitude;
		if (!MathUtils.CheckCone (fromPos, direction, angle + extraAimingAngle, distanceOffset, distance, inputTransform.position, out angleFromCenter)) {
			// Returns -1 outside the cone, the same value that marks an unscored target.
			return -1f;
		}

		// Adds the angle as a fraction of the cone and the distance as a fraction of the range,
		// weighted by preferClosest. Angle 15 of 30 plus distance 10 of 20 gives 1, which becomes
		// a score of 10. A sum of 0 divides to infinity.
		float myPriority = angleFromCenter / (angle + extraAimingAngle) + distanceFromOrigin / distance * preferClosest;
		float midPriority = 10f / myPriority;

		return midPriority;
	}

	public float GetTargetSizeRadiusInches() {

		float targetDistance = screenPosition.z - Lemmy.Instance.screenPosition.z;


		// Maps the depth gap to 0..1 between the close and far distances. With close 5 and far 15,
		// a gap of 10 gives 0.5, so the radius is halfway between the close and far sizes.
		float distancePos = Mathf.Clamp01((targetDistance - TweakableData.Instance.targetCloseDistance) / (TweakableData.Instance.targetFarDistance - TweakableData.Instance.targetCloseDistance));
		return AspectAndResolutionHandler.Instance.ScreenInchesMultiplier * (Mathf.Lerp(TweakableData.Instance.targetRadiusInchesClose, TweakableData.Instance.targetRadiusInchesFar, distancePos) + targetSizeAddedInches);
	}


	public bool CheckInsideRadius(Vector2 mousePosition) {

		Vector2 distanceVector = (Vector2)screenPosition - mousePosition;
		return ScreenTools.ScreenPixelsToInches(distanceVector).magnitude < GetTargetSizeRadiusInches();

	}

	public static bool CheckAnyTargetInsideRadius(Vector2 mousePosition) {
		// Checks only creature targets and stops at the first hit.
		for (int i = 0; i < renderedCreatureTargets.Count; i++) {
			if (renderedCreatureTargets[i].CheckInsideRadius(mousePosition)) {
				return true;
			}
		}
		return false;
	}
}
