/*
 * Follows one Transform and derives smoothed frame-to-frame motion from it. The caller assigns
 * currentTransform every frame: a different transform resets the baselines, and the same transform
 * advances them. deltaPosition, deltaMatrix and velocity ease toward each new sample by deltaTime
 * divided by interpolation, while angularVelocity is recomputed raw from the previous rotation.
 */
using UnityEngine;

public sealed class MotionTracker
{
	private Transform _transform;

	private Vector3 _lastPosition;

	private Quaternion _lastRotation;

	private Matrix4x4 _lastMatrix;

	private Vector3 _deltaPosition;

	private Matrix4x4 _deltaMatrix;

	private float _velocity;

	private float _angularVelocity;

	private float _deltaMultiplier = 1f;

	public Transform currentTransform
	{
		get
		{
			return this._transform;
		}
		// The first assignment must be a non-null transform, because both the reset and the update
		// read its position.
		set
		{
			if (value != this._transform)
			{
				this.ResetTracker(value);
			}
			else
			{
				this.UpdateTracker();
			}
		}
	}

	public Vector3 deltaPosition
	{
		get
		{
			return this._deltaPosition;
		}
	}

	public Matrix4x4 deltaMatrix
	{
		get
		{
			return this._deltaMatrix;
		}
	}

	public float velocity
	{
		get
		{
			return this._velocity;
		}
	}

	public float angularVelocity
	{
		get
		{
			return this._angularVelocity;
		}
	}

	/// <summary>
	/// Stored as a reciprocal: interpolation 0.5 with deltaTime 0.02 gives a blend factor of 0.04.
	/// The default multiplier of 1 makes the blend equal deltaTime.
	/// </summary>
	public float interpolation
	{
		set
		{
			this._deltaMultiplier = 1f / value;
		}
	}

	public MotionTracker()
	{
	}

	/// <summary>
	/// Zeroes the deltas and records the current pose, so switching targets does not read as a
	/// jump.
	/// </summary>
	private void ResetTracker(Transform transform)
	{
		this._transform = transform;
		this._lastPosition = transform.position;
		this._lastRotation = transform.rotation;
		this._deltaPosition = Vector3.zero;
		this._lastMatrix = transform.localToWorldMatrix;
		this._deltaMatrix = Matrix4x4.identity;
	}

	private void UpdateTracker()
	{
		// Vector3.Lerp and Mathf.Lerp clamp this to 0..1, so a blend of 1 or more takes the new
		// sample outright.
		float blend = Time.deltaTime * this._deltaMultiplier;
		this._deltaPosition = Vector3.Lerp(this._deltaPosition, this._transform.position - this._lastPosition, blend);
		this._deltaMatrix = MathUtils.MatrixLerp(this._deltaMatrix, this._lastMatrix * this._transform.localToWorldMatrix.inverse, blend);
		this._lastMatrix = this._transform.localToWorldMatrix;
		// Squared distance moved this frame, not divided by time, so velocity is frame-rate
		// dependent and grows quadratically with speed.
		float sqrDelta = Vector3.Dot(this._transform.position - this._lastPosition, this._transform.position - this._lastPosition);
		this._velocity = Mathf.Lerp(this._velocity, sqrDelta, blend);
		// 0 when the rotation is unchanged, since a dot of 1 maps to 1 - 1.
		this._angularVelocity = 1f - (Quaternion.Dot(this._transform.rotation, this._lastRotation) * 0.5f + 0.5f);
		this._lastPosition = this._transform.position;
		this._lastRotation = this._transform.rotation;
	}
}
