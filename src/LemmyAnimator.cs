/*
 * Drives Lemmy's Animator from game messages and per-frame state. Awake hashes the parameter
 * names, sets layers 1 to 4 to full weight, caches components, registers the message handlers and
 * disables the component until a LemmySpawned message enables it. The handlers set animator bools
 * through PlayAnim, which can queue a RevertInfo to flip the bool back shortly afterwards. Update
 * turns Lemmy toward a grabbed eye or eases it back to the path rotation, publishes its up vector
 * to shaders, toggles the chew particles, processes queued reverts, blends the idle weight from
 * the active powers and passes the squared velocity to the animator.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using static ElvaRen.Messages.Tentacles2Touch.ItemMessages;

[RequireComponent(typeof(LemmyPowers), typeof(LemmyTentacleLogic))]
public class LemmyAnimator : MonoBehaviour 
{
	public Animator animator;

	private new Rigidbody rigidbody;

	private new Transform transform;
	private LemmyTentacleLogic tentacleLogic;
	private LemmyPowers powers;

	/// <summary>
	/// Together with rotationDuration, which is -1 when no eye is being tracked, this drives the
	/// short turn toward a grabbed eye in Update.
	/// </summary>
	private Transform rotatingTowards = null;
	private float rotationDuration = -1;
	private float rotationTime = 0;

	private ParticleSystem chewParticles;

	private float idleBlendTreeFloat;

	/// <summary>
	/// A pending reset of an animator bool. It is held in a list, so it is changed only through
	/// copies that are written back.
	/// </summary>
	public struct RevertInfo
	{
		public int parameter;
		public bool value;
		public int framesSinceTriggered;

		public RevertInfo(int parameter, bool value)
		{
			this.parameter = parameter;
			this.value = value;
			this.framesSinceTriggered = 0;
		}

		/// <summary>
		/// Returns true, and writes the stored value, on the second call. Example:
		/// PlayAnim(DoBombHash, true, true) sets DoBomb true; the first Update leaves it, and the
		/// second sets it false and removes the entry.
		/// </summary>
		public bool Update(LemmyAnimator animator)
		{
			framesSinceTriggered++;
			if (framesSinceTriggered > 1)
			{
				animator.animator.SetBool(parameter, value);
				return true;
			}
			return false;
		}
	}

	readonly List<RevertInfo> reverts = new List<RevertInfo>();

	private int DoBombHash;
	private int FullHeartHash;
	private int SpawnHash;
	private int GoToIdleHash;
	private int GrabEyeHash;
	private int TakeBasicDamageHash;
	private int DoPickupHash;

	private int chewParticlesEmitHash;

	private int idleWeightHash;

	private int SqrVelHash;

	private int LemmyUpShaderProperty;

	// Use this for initialization
	void Awake ()
	{
		DoBombHash = Animator.StringToHash("DoBomb");
		FullHeartHash = Animator.StringToHash("fullHeart");
		SpawnHash = Animator.StringToHash("Spawn");
		GoToIdleHash = Animator.StringToHash("GoToIdle");
		GrabEyeHash = Animator.StringToHash("GrabEye");
		TakeBasicDamageHash = Animator.StringToHash("TakeBasicDamage");
		DoPickupHash = Animator.StringToHash("DoPickup");
		chewParticlesEmitHash = Animator.StringToHash("chewParticlesEmit");
		idleWeightHash = Animator.StringToHash("idleWeight");
		SqrVelHash = Animator.StringToHash("SqrVel");
		LemmyUpShaderProperty = Shader.PropertyToID("_LemmyUp");

		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
		}
		rigidbody = GetComponent<Rigidbody>();
		// Layers 1 to 4 are forced to full weight here, so the Animator must have at least five
		// layers.
		animator.SetLayerWeight(1, 1f);
		animator.SetLayerWeight(2, 1f);
		animator.SetLayerWeight(3, 1f);
		animator.SetLayerWeight(4, 1f);
		transform = base.transform;
		tentacleLogic = GetComponent<LemmyTentacleLogic>();
		powers = GetComponent<LemmyPowers>();

		MessageSystem.Register<LemmyFullHeart>(OnLemmyFullHeart, this);
		MessageSystem.Register<BombActivated>(LemmyPowerBomb, this);
		MessageSystem.Register<LemmyDamage>(OnLemmyDamaged, this);
		MessageSystem.Register<PickedUp>(OnItemPickedUp, this);
		MessageSystem.Register<GrabbedEye>(OnGrabbedEye, this);
		MessageSystem.Register<ChewedEye>(OnChewedEye, this);
		MessageSystem.Register<LemmySpawned>(OnSpawned, this);

		// Stays disabled until OnSpawned runs; until then Update does not rotate Lemmy or touch
		// the animator.
		enabled = false;
	}

	void OnDestroy()
	{
		MessageSystem.UnRegister<BombActivated>(LemmyPowerBomb);
		MessageSystem.UnRegister<LemmyFullHeart>(OnLemmyFullHeart);
		MessageSystem.UnRegister<LemmyDamage>(OnLemmyDamaged);
		MessageSystem.UnRegister<PickedUp>(OnItemPickedUp);
		MessageSystem.UnRegister<GrabbedEye>(OnGrabbedEye);
		MessageSystem.UnRegister<ChewedEye>(OnChewedEye);
	}

	public void LemmyPowerBomb(BombActivated message)
	{
		PlayAnim(DoBombHash, true, true);
	}

	public void OnLemmyFullHeart(LemmyFullHeart message)
	{
		PlayAnim(FullHeartHash, true, true);
	}

	void OnSpawned(LemmySpawned message)
	{
		enabled = true;
	}

	public void Spawn()
	{
		PlayAnim(SpawnHash, true, true);
	}

	public void Idle()
	{
		// revertOnComplete is false, so GoToIdle stays true until something else changes it.
		PlayAnim(GoToIdleHash, true, false);
	}

	void OnChewedEye(ChewedEye message)
	{
		EnemyEye eye = message.Eye;
		Transform eyeChewLoc = tentacleLogic.chewLocation;
		// Only eyes with a splat prefab spawn particles. They stick to the chew location, and
		// Update turns their emission on and off.
		if (eye.chewEyeSplatParticlesPrefab != null)
		{
			chewParticles = PoolManager.generalPool.Spawn(eye.chewEyeSplatParticlesPrefab, eyeChewLoc.position, eyeChewLoc.rotation);
			chewParticles.gameObject.StickTo (eyeChewLoc);		
		}
	}

	void OnGrabbedEye(GrabbedEye message)
	{
		PlayAnim(GrabEyeHash, true, true);
		rotatingTowards = message.Eye.transform;
		// Update turns toward the eye over this quarter second and then clears the target.
		rotationDuration = 0.25f;
		rotationTime = 0;
	}

	void OnLemmyDamaged(LemmyDamage message)
	{
		if(message.Damage.damage > 0f)
			PlayAnim(TakeBasicDamageHash, true, true);
	}

	void OnItemPickedUp(PickedUp message)
	{
		PlayAnim(DoPickupHash, true, true);
	}

	void PlayAnim(int parameter, bool value, bool revertOnComplete)
	{
		bool revertValue = false;
		// The queued value is always the opposite of the value set now, so a true trigger goes
		// back to false.
		revertValue = !value;
		animator.SetBool(parameter, value);
		if (revertOnComplete)
		{
			reverts.Add(new RevertInfo(parameter, revertValue));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While the animator's object is inactive, nothing below runs, so rotation, pending
		// reverts and blend values all pause.
		if(!animator.gameObject.activeInHierarchy)
			return;

		Quaternion size;

		// We could be drawn before transform.parent took effect, so lets do this here.
		
		size = Lemmy.Instance.positionOnMainPath.CurrentWorldRotation () * MainCamera.Instance.LemmyRotationOffset;

		// Unity's object truth test is false for a destroyed eye, so a vanished target falls
		// through to the easing branch.
		if (rotatingTowards && rotationDuration != -1)
		{
			rotationTime += Time.deltaTime;

			if (rotationTime > rotationDuration)
			{
				rotationDuration = -1;
				rotatingTowards = null;
				rotationTime = 0;
			}
			else
			{
				Quaternion t = Quaternion.LookRotation(rotatingTowards.position - transform.position, transform.up);
				// The turn runs from the path rotation to the look rotation by elapsed time over
				// duration: 0.1 s of 0.25 s gives 40% of the way.
				transform.rotation = Quaternion.Lerp(size, t, rotationTime / rotationDuration);
			}
		}
		else
		{
			
			// Eases toward the path rotation. At 60 fps the factor is about 0.083, closing roughly
			// 8% of the gap each frame.
			transform.rotation = Quaternion.Lerp(transform.rotation, size, Time.deltaTime * 5f);
		}

		Shader.SetGlobalVector(LemmyUpShaderProperty, transform.up);

		if (chewParticles != null)
		{
			// Emission is on only while the animator's chewParticlesEmit curve is at 1 or above.
			chewParticles.enableEmission = animator.GetFloat(chewParticlesEmitHash) < 1 ? false : true;
		}

		

		// The loop runs backwards so that RemoveAt does not skip the next entry.
		for (int i = reverts.Count - 1; i >= 0; --i)
		{
			var t = reverts[i];
			if (t.Update(this))
			{
				reverts.RemoveAt(i);
			}
			else
			{
				// The list indexer returns a copy, so the updated frame count must be stored back;
				// without this line the count would never pass 1.
				reverts[i] = t;
			}
		}

		float idleBlendTreeTarget = 0;

		// The targets are 0 for no power, 1 for autoClaw only, 2 for shield only and 1.5 for both.
		if (powers.autoClaw.IsActive && !powers.shield.IsActive)
		{		
			idleBlendTreeTarget = 1.0f;
		}
		else if (!powers.autoClaw.IsActive && powers.shield.IsActive)
		{		
			idleBlendTreeTarget = 2.0f;
		}
		else if (powers.autoClaw.IsActive && powers.shield.IsActive)
		{		
			idleBlendTreeTarget = 1.5f;
		}

		// When the powers end with the blend above 1, it climbs to 3 instead of falling back
		// through lower values. Once it is within 0.01 of 3 it snaps to 0.
		if (idleBlendTreeFloat > 1 && idleBlendTreeTarget == 0)
		{
			if (3 - idleBlendTreeFloat < 0.01f)
			{
				idleBlendTreeFloat = 0;
			}
			else
			{
				idleBlendTreeTarget = 3f;
			}
		}

		// Mathf.Lerp clamps its factor, so a frame of 0.1 s or longer jumps straight to the
		// target.
		idleBlendTreeFloat = Mathf.Lerp(idleBlendTreeFloat, idleBlendTreeTarget, Time.deltaTime * 10f);

		animator.SetFloat(idleWeightHash, idleBlendTreeFloat);

		animator.SetFloat(SqrVelHash, rigidbody.velocity.sqrMagnitude);
	}

}
