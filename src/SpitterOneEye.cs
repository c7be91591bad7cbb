using System;
using UnityEngine;

/// <summary>
/// One-eyed turret: idle until the player is seen in range, angry while tracking, shoot after
/// delayShotSec.
/// </summary>
public class SpitterOneEye : BasicTankBehaviour
{
	public Transform cannonDummy;
	public Transform lookAtLemmyBone;
	public Transform headHelperBone;
	public Transform eyesHelperBone;
	public Vector3 eyesLookAtLimits;

	public FSMState idle;
	public FSMState angry;
	public FSMState shoot;

	public float delayShotSec = 1f;



	/// <summary>
	/// Max angle of the node relative to his parent he can look at.
	/// </summary>
	public float headMaxLookAtAngle = 30f;

	/// <summary>
	/// The look at smoothing.
	/// </summary>
	float lookAtSmoothing;

	/// <summary>
	/// Gets the state name list.
	/// </summary>
	/// <returns>The state name list.</returns>
	public override string[] GetStateNameList()
	{
		return new string[] { idle.name, angry.name, shoot.name};
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start ();

		// Add state to the list and assign methods
		idle = AddStateToList((string.IsNullOrEmpty(idle.name) ? "idle" : idle.name), null);
		idle.onLateUpdateState += IdleLateUpdate;
		idle.onExitState += OnExitIdle;

		angry = AddStateToList((string.IsNullOrEmpty(angry.name) ? "angry" : angry.name), null);
		angry.onLateUpdateState += AngryLateUpdate;

		shoot = AddStateToList((string.IsNullOrEmpty(shoot.name) ? "shoot" : shoot.name), null);
		shoot.onLateUpdateState += ShootLateUpdate;

		ChangeState(idle);

		animator.SetBool((string.IsNullOrEmpty(idle.name) ? "idle" : idle.name),true);
	}

	/// <summary>
	/// Raises the exit idle event.
	/// </summary>
	void OnExitIdle()
	{
		// When exit the idle state, make the node to immediately point 
		// to the desire point instead of make the transitions smoothly.
		lookAtSmoothing = 0;
	}

	/// <summary>
	/// Idles the late update.
	/// </summary>
	void IdleLateUpdate(float deltaTime)
	{
		RaycastHit hit;
		// Layer 9 is included here so the player's collider can be the hit; anything nearer on
		// these layers blocks sight.
		if (Physics.Linecast (lookAtLemmyBone.position, lemmyTransform.position, out hit, TweakableData.wallsAndLemmy)) 
		{
			if (hit.collider == Lemmy.Instance.collider && hit.distance < range) 
			{
				fireZeeCannon = true;

				ChangeEnemyState (angry);
			}
		}
	}

	/// <summary>
	/// Angries the behaviour.
	/// </summary>
	void AngryLateUpdate(float deltaTime)
	{
		LookAtLemmy ();

		if (lemmyOutOfRangeTime > 1f) 
		{
			ChangeEnemyState (idle);
			return;
		}

		Vector3 targetLoctaion = lemmyTransform.position;
		float cruiseHeadRotation = lookAtLemmyBone.localEulerAngles.y;

		// Local yaw near the limit on either side (0-180 is one side, 180-360 the other); e.g.
		// with 30 the trigger is 28.5 or 331.5, and the cannon then checks straight ahead of the
		// head instead of at the player.
		if (cruiseHeadRotation >= headMaxLookAtAngle * 0.95f && cruiseHeadRotation <= 180f || cruiseHeadRotation<= (360f - headMaxLookAtAngle * 0.95f) && cruiseHeadRotation > 180f) 
		{
			targetLoctaion = thisTransform.position + lookAtLemmyBone.forward * 1000f;
		}
		RaycastHit hit;
		if (Physics.Linecast(cannonDummy.position,targetLoctaion , out hit, TweakableData.wallsAndLemmy))
		{
			if ( hit.collider == Lemmy.Instance.collider )
			{
                // Closer than 3 units also counts as out of range, so the turret will not fire
                // point blank.
                if (hit.distance >= range || hit.distance < 3f)
				{
					fireZeeCannon = false;

					lemmyOutOfRangeTime += deltaTime;

					return;
				}
				else
				{
					lemmyOutOfRangeTime = 0;

					fireZeeCannon = true;
				}
			}
			else
			{
				// A blocked line of fire adds to the out-of-range time; after 1 s the turret
				// returns to idle.
				lemmyOutOfRangeTime += deltaTime;

				return;
			}
		}
		

		// Timeout for shot aiming CD
		if (Time.time - timeOfLastShot > fireRate && fireZeeCannon == true) 
		{
			ChangeEnemyState (shoot);	
		}
	}

	/// <summary>
	/// Shoots the late update.
	/// </summary>
	void ShootLateUpdate(float deltaTime)
	{
		LookAtLemmy ();
		if (stateTime >= delayShotSec) 
		{
			var directionToShootIn = lemmyTransform.position - cannonDummy.position;
			ShootIfPossible (cannonDummy.position, directionToShootIn);

			// If not started fire and timeout is pass relax
			if (fireZeeCannon == false && currentState.stateTime > stateChangeTime)
				ChangeEnemyState (angry);
		}
	}

	/// <summary>
	/// Individual bone look at Lemmy. parent -> node -> child.
	/// </summary>
	void LookAtLemmy()
	{
		// Look at Lemmy horizontally on cycle
		Vector3 lp = lemmyTransform.position;
		Vector3 p = thisTransform.position;
		Vector3 a = thisTransform.up;
		Vector3 op = lp - p;
		float pp = Vector3.Dot(op, a);
		// Removes the part of the offset along the body's up axis so the body turns only in its
		// own horizontal plane.
		Vector3 proj = lp - pp * a;
		Quaternion look = Quaternion.LookRotation(proj - p, a);
		thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, look, aimSpeed * Time.deltaTime);

		// Look at Lemmy vertcally
		a = thisTransform.up;
		Vector3 aa = thisTransform.right;
		p = lookAtLemmyBone.position;
		op = lp - p;
		pp = Vector3.Dot(op, aa);
		// Removing the sideways part leaves only the pitch toward the player for the look-at bone.
		proj = lp - pp * aa;
		look = Quaternion.LookRotation(proj - p, a);
		lookAtLemmyBone.rotation = Quaternion.Slerp(lookAtLemmyBone.rotation,look, lookAtSmoothing);

		// Look at Lemmy on subtle head cycle motion based on vertical look at
		p = headHelperBone.position;
		op = lp - p;
		pp = Vector3.Dot(op, a);
		proj = lp - pp * a;
		look = Quaternion.LookRotation(proj - p, a);
		headHelperBone.rotation = Quaternion.Slerp(headHelperBone.rotation, look, lookAtSmoothing);

		// Make the eyes look at Lemmy directly
		Vector3 dir = lp - eyesHelperBone.position;
		dir.Normalize();
		dir = eyesHelperBone.parent.InverseTransformDirection(dir);
		// Eye rotation is capped at 70 degrees from the parent's forward.
		Quaternion quaternion = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(Vector3.forward, dir), 70f);
		eyesHelperBone.localRotation = quaternion;
	}


	/// <summary>
	/// Makes organic batching. Control all of the base behaviour of SpitterOneEye
	/// </summary>
	public override void BatchUpdate ()
	{
		// Call base behaviour
		base.BatchUpdate ();

		// If bone LookAt need to fade-in it does
		if (lookAtSmoothing < 1f)
			lookAtSmoothing = Mathf.Clamp01(lookAtSmoothing += Time.deltaTime);
	}
}
