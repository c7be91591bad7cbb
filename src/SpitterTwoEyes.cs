using UnityEngine;

/// <summary>
/// Two-eyed turret: eyes track the player, the head follows when the eyes hit their limit, and it
/// hop-turns 45 degrees when the head reaches its own limit.
/// </summary>
public class SpitterTwoEyes : BasicTankBehaviour 
{
	public Transform cannonDummy;
	public Transform head;
	public Transform eyes;

	public FSMState idle;
	public FSMState angry;
	public FSMState prepareShoot;
	public FSMState shoot;

	public FSMState jumpTurn;
	public FSMState jumpBack;

	/// <summary>
	/// Max angle of the node relative to his parent he can look at.
	/// </summary>
	public float headMaxLookAtAngle = 30f;
	public float eyeMaxLookAtAngle = 30f;

	public float jumpTurnTimeSec = 0.2f;
	public float jumpBackTimeSec = 0.5f;
	public float jumpBackDistance = 5f;
	public float jumpBackHeightCheck = 8f;

	public float prepareShootTimeSec = 0.7f;

	/// <summary>
	/// The eyes previous rotation.
	/// </summary>
	Quaternion prevEyesRotation;

	/// <summary>
	/// The head previous rotation.
	/// </summary>
	Quaternion prevHeadRotation;

	Quaternion jumpBegin;
	Quaternion jumpEnd;
	Vector3 jumpPeak;
	Vector3 jumpBeginPos;
	Vector3 jumpEndPos;

	float damageStartTime;
	float damageEndTime;

	bool hasBeenAdjusted;
	int damageHash;

	/// <summary>
	/// Gets the state name list.
	/// </summary>
	/// <returns>The state name list.</returns>
	public override string[] GetStateNameList()
	{
		return new string[] { idle.name, angry.name, prepareShoot.name, shoot.name, jumpTurn.name, jumpBack.name};
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start ();

		// Add state to the list and assign methods
		idle = AddStateToList((string.IsNullOrEmpty(idle.name) ? "idle" : idle.name), GeneralUpdate);
		idle.onLateUpdateState += IdleLateUpdate;

		angry = AddStateToList((string.IsNullOrEmpty(angry.name) ? "angry" : angry.name), GeneralUpdate);
		angry.onLateUpdateState += AngryLateUpdate;

		prepareShoot = AddStateToList((string.IsNullOrEmpty(prepareShoot.name) ? "prepareShoot" : prepareShoot.name), GeneralUpdate);
		prepareShoot.onLateUpdateState += PrepareShootLateUpdate;

		shoot = AddStateToList((string.IsNullOrEmpty(shoot.name) ? "shoot" : shoot.name), GeneralUpdate);
		shoot.onLateUpdateState += ShootLateUpdate;

		jumpTurn = AddStateToList((string.IsNullOrEmpty(jumpTurn.name) ? "jumpTurn" : jumpTurn.name), GeneralUpdate);
		jumpTurn.onLateUpdateState += JumpTurnLateUpdate;

		jumpBack = AddStateToList((string.IsNullOrEmpty(jumpBack.name) ? "jumpBack" : jumpBack.name), GeneralUpdate);
		jumpBack.onLateUpdateState += JumpBackLateUpdate;

		damageHash = Animator.StringToHash ("takeDamage");

		ChangeState(idle);

		if (animator != null)
		{
			animator.SetBool((string.IsNullOrEmpty(idle.name) ? "idle" : idle.name),true);
		}
	}

	/// <summary>
	/// Idles the late update.
	/// </summary>
	void IdleLateUpdate(float deltaTime)
	{
		RaycastHit hit;
		Vector3 direction = eyes.TransformDirection (Vector3.forward);
		// The line starts 3 units ahead of the head along the eyes so it does not begin inside the
		// creature's own colliders.
		if (Physics.Linecast (head.position + (direction * 3f), lemmyTransform.position, out hit, TweakableData.wallsAndLemmy)) 
		{
			if (hit.collider == Lemmy.Instance.collider && hit.distance < range) 
			{
				fireZeeCannon = true;

				ChangeEnemyState (angry);
			}
		}
	}

	/// <summary>
	/// Angries the late update.
	/// </summary>
	void AngryLateUpdate(float deltaTime)
	{
		LookAtLemmy ();

		// Check to turn left or right quickly
		if (numShotsFired == 0 && ShouldStartTurnJump()) 
		{
			ChangeEnemyState (jumpTurn);
			return;
		}

		if (lemmyOutOfRangeTime > 1f) 
		{
			ChangeEnemyState (idle);
			return;
		}

		Vector3 targetLoctaion = lemmyTransform.position;

		if (head.localEulerAngles.y >= headMaxLookAtAngle * 0.95f && head.localEulerAngles.y <= 180f || head.localEulerAngles.y <= (360f - headMaxLookAtAngle * 0.95f) && head.localEulerAngles.y > 180f) 
		{
			targetLoctaion = thisTransform.position + head.forward * 1000f;
		}
		RaycastHit hit;
		Vector3 direction = eyes.TransformDirection (Vector3.forward);
		if (Physics.Linecast(head.position + (direction * 3f),targetLoctaion , out hit, TweakableData.wallsAndLemmy))
		{
			if ( hit.collider == Lemmy.Instance.collider )
			{
				if (hit.distance >= range)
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
				lemmyOutOfRangeTime += deltaTime;

				return;
			}
		}


		// Timeout for shot aiming CD
		if (Time.time - timeOfLastShot > fireRate && fireZeeCannon == true && this.currentState.stateTime > 1f) 
		{
			ChangeEnemyState (prepareShoot);	
		}
	}

	/// <summary>
	/// Prepares the shoot late update.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	void PrepareShootLateUpdate(float deltaTime)
	{
		LookAtLemmy ();

		if (this.currentState.stateTime > prepareShootTimeSec) 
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

		var directionToShootIn = lemmyTransform.position - head.position;
		// If the player is more than 60 degrees off the head's forward, the shot goes along the
		// eyes instead.
		if (Vector3.Angle (directionToShootIn, head.forward) > 60f) 
		{
			directionToShootIn = eyes.forward;
		}
		ShootIfPossible (cannonDummy.position, directionToShootIn);

		// If not started fire and timeout is pass relax
		if (fireZeeCannon == false && currentState.stateTime > stateChangeTime)
			ChangeEnemyState (angry);
	}

	/// <summary>
	/// Jumps the turn quickly.
	/// </summary>
	void JumpTurnLateUpdate(float deltaTime)
	{
		LookAtLemmy ();

		float percent = this.currentState.stateTime / jumpTurnTimeSec;
		thisTransform.rotation = Quaternion.Lerp (jumpBegin, jumpEnd, percent);

		// Returns to whatever state came before; if that was itself jumpTurn it falls back to idle
		// to avoid looping.
		if (this.currentState.stateTime > jumpTurnTimeSec && this.prevState != jumpTurn) 
		{
			ChangeEnemyState (prevState);	
		}
		else if(this.currentState.stateTime > jumpTurnTimeSec) 
		{
			ChangeEnemyState (idle);	
		}
	}

	/// <summary>
	/// Jumps the back lately.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	void JumpBackLateUpdate(float deltaTime)
	{
		LookAtLemmy ();

		float percent = this.currentState.stateTime / jumpBackTimeSec;

		// The first half of the time rises to jumpPeak, the second half comes down to jumpEndPos.
		if (percent < 0.5f) 
		{
			thisTransform.position = Vector3.Lerp (jumpBeginPos, jumpPeak, percent * 2f);	
		}
		else
		{
			thisTransform.position = Vector3.Lerp (jumpPeak, jumpEndPos, (percent - 0.5f) * 2f);	
		}

		if (this.currentState.stateTime > jumpBackTimeSec && this.prevState != jumpTurn) 
		{
			ChangeEnemyState (prevState);	
		}
		else if(this.currentState.stateTime > jumpBackTimeSec) 
		{
			ChangeEnemyState (idle);	
		}
	}

	/// <summary>
	/// Look at Lemmy.
	/// </summary>
	void LookAtLemmy()
	{
		// First, restore node rotation. Because we applay it over animations we need to cancel them before applay changes
		head.rotation = prevHeadRotation;
		eyes.rotation = prevEyesRotation;

		Quaternion look = Quaternion.LookRotation(lemmyTransform.position - thisTransform.position, thisTransform.up);
		eyes.rotation = Quaternion.Slerp(eyes.rotation, look, aimSpeed * Time.deltaTime);

		// Head follows eyes
		if (eyes.localEulerAngles.y >= eyeMaxLookAtAngle) 
		{
			if (eyes.localEulerAngles.y <= 180f)
			{
				eyes.localEulerAngles = new Vector3 (eyes.localEulerAngles.x, eyeMaxLookAtAngle, eyes.localEulerAngles.z);
				head.localRotation = Quaternion.Slerp(head.localRotation, Quaternion.Euler(new Vector3(head.localRotation.eulerAngles.x,headMaxLookAtAngle,head.localRotation.eulerAngles.z)), aimSpeed * Time.deltaTime);	
			}
		}
		if(eyes.localEulerAngles.y <= (360f - eyeMaxLookAtAngle))
		{
			if (eyes.localEulerAngles.y > 180f)
			{
				eyes.localEulerAngles = new Vector3 (eyes.localEulerAngles.x, 360f - eyeMaxLookAtAngle, eyes.localEulerAngles.z);
				head.localRotation = Quaternion.Slerp(head.localRotation, Quaternion.Euler(new Vector3(head.localRotation.eulerAngles.x,360f - headMaxLookAtAngle,head.localRotation.eulerAngles.z)), aimSpeed * Time.deltaTime);	
			}
		}

		prevHeadRotation = head.rotation;
		prevEyesRotation = eyes.rotation;
	}

	/// <summary>
	/// Shoulds the start turn jump.
	/// </summary>
	bool ShouldStartTurnJump()
	{
		// If head bone reaches angle limit
		if (head.localEulerAngles.y >= headMaxLookAtAngle * 0.95f) 
		{
			if (head.localEulerAngles.y <= 180f)
			{
				jumpBegin = thisTransform.rotation;
				// Sets up a 45 degree turn toward the limited side with a one-unit hop in place.
				jumpEnd = thisTransform.rotation * Quaternion.Euler(new Vector3(0f,45f,0f));

				jumpBeginPos = thisTransform.position;
				jumpEndPos = jumpBeginPos;
				jumpPeak = thisTransform.position + thisTransform.up;

				return true;
			}
		}

		// Same for the opposit side
		if(head.localEulerAngles.y <= (360f - headMaxLookAtAngle * 0.95f))
		{
			if (head.localEulerAngles.y > 180f)
			{
				jumpBegin = thisTransform.rotation;
				jumpEnd = thisTransform.rotation * Quaternion.Euler(new Vector3(0f,-45f,0f));

				jumpBeginPos = thisTransform.position;
				jumpEndPos = jumpBeginPos;
				jumpPeak = thisTransform.position + thisTransform.up;

				return true;
			}
		}
		return false;
	}

	void LooseEye()
	{
		if (animator != null && animator.layerCount > 1) 
		{
			animator.SetLayerWeight (1, 0f);
			animator.SetBool (damageHash, true);

			damageStartTime = Time.time;
			damageEndTime = 0f;
		}
	}

	/// <summary>
	/// Makes organic batching. Control all of the base behaviour of SpitterTwoEyes
	/// </summary>
	public override void BatchUpdate ()
	{
		//While ASM or prefab is used for this pawn location is not perfectly on the ground. This makes it.
		RaycastHit hit;
		// Snaps to the ground once, casting down from 2 units above over 100 units on layers 0 and
		// 8.
		if (!hasBeenAdjusted && Physics.Raycast (thisTransform.position + thisTransform.up * 2f, -thisTransform.up, out hit, 100f, TweakableData.allWalls)) 
		{
			hasBeenAdjusted = true;
			thisTransform.position = hit.point;
		}

		// Call base behaviour
		base.BatchUpdate ();

		if (damageStartTime > 0f) 
		{
			// Damage layer fades in over 0.2 s, holds 0.5 s, then fades out over 0.2 s.
			float percent = (Time.time - damageStartTime) / 0.2f;
			animator.SetLayerWeight (1, Mathf.Lerp (0f, 1f, percent));
			if (percent >= 1f)
			{
				damageEndTime = Time.time + 0.5f;
				damageStartTime = 0f;
			}
		}

		if (damageEndTime > 0f) 
		{
			float percent = (Time.time - damageEndTime) / 0.2f;
			animator.SetLayerWeight (1, Mathf.Lerp (1f, 0f, percent));
			if (percent >= 1f)
			{
				animator.SetBool (damageHash,false);
				damageStartTime = 0f;
				damageEndTime = 0f;
			}
		}
	}
}
