/*
 * Shakes the local rotation by tilting the forward axis along two noise signals for shakeDuration
 * seconds, then restores the starting rotation. A timeSinceShakeStart of -1 means the object is
 * idle.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour
{
	private Quaternion originalLocalRotation;

	private static int seed = 0;

	private Perlin perlin;

	private float perlinArg;

	public float frequency = 13f;

	public float amplitude = 0.1f;

	public AnimationCurve amplitudeCurve;

	public AnimationCurve frequencyCurve;

	public float shakeDuration = 0.75f;

	private float timeSinceShakeStart = -1f;

	private void Start()
	{
		this.perlin = new Perlin(ShakeObject.seed);
		// The static counter gives each instance a different seed.
		ShakeObject.seed++;
	}

	private void Update()
	{
		if (this.timeSinceShakeStart >= 0f)
		{
			this.timeSinceShakeStart += Time.deltaTime;
			float progress = this.timeSinceShakeStart / this.shakeDuration;
			if (progress >= 1f)
			{
				this.EndShake();
				return;
			}
			Vector3 forward = this.originalLocalRotation * Vector3.forward;
			Vector3 right = this.originalLocalRotation * Vector3.right;
			Vector3 up = this.originalLocalRotation * Vector3.up;
			float currentFrequency = this.frequencyCurve.Evaluate(progress) * this.frequency;
			// The 796 offset samples a separate noise stretch for the up axis. With amplitude 0.1,
			// both curves at 1 and noise 0.5 on one axis, forward tilts by atan(0.05), about 2.9
			// degrees.
			Vector3 direction = forward + (right * this.perlin.Noise(this.perlinArg + progress * currentFrequency) + up * this.perlin.Noise(this.perlinArg + progress * currentFrequency + 796f)) * this.amplitudeCurve.Evaluate(progress) * this.amplitude;
			base.transform.localRotation = Quaternion.LookRotation(direction, up);
		}
	}

	public void StartShake()
	{
		if (this.timeSinceShakeStart >= 0f)
		{
			// Restoring the rotation first keeps a mid-shake pose from being captured as the new
			// original.
			this.EndShake();
		}
		this.timeSinceShakeStart = 0f;
		this.originalLocalRotation = base.transform.localRotation;
		this.perlinArg = Time.realtimeSinceStartup;
	}

	public void EndShake()
	{
		this.timeSinceShakeStart = -1f;
		base.transform.localRotation = this.originalLocalRotation;
	}
}
