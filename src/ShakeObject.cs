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
		// Each instance takes the next seed, so shakes on different objects differ.
		this.perlin = new Perlin(ShakeObject.seed);
		ShakeObject.seed++;
	}

	private void Update()
	{
		// A value of -1 means idle; 0 or more is the time since the shake started.
		if (this.timeSinceShakeStart >= 0f)
		{
			this.timeSinceShakeStart += Time.deltaTime;
			float num = this.timeSinceShakeStart / this.shakeDuration;
			// At full duration the original rotation is restored.
			if (num >= 1f)
			{
				this.EndShake();
				return;
			}
			Vector3 vector = this.originalLocalRotation * Vector3.forward;
			Vector3 vector2 = this.originalLocalRotation * Vector3.right;
			Vector3 vector3 = this.originalLocalRotation * Vector3.up;
			float num2 = this.frequencyCurve.Evaluate(num) * this.frequency;
			// The forward axis is tilted along the right and up axes; the 796 offset makes the two
			// axes read different parts of the noise.
			Vector3 direction = vector + (vector2 * this.perlin.Noise((float)this.perlinArg + num * num2) + vector3 * this.perlin.Noise((float)this.perlinArg + num * num2 + 796f)) * this.amplitudeCurve.Evaluate(num) * this.amplitude;
			base.transform.localRotation = Quaternion.LookRotation(direction, vector3);
		}
	}

	public void StartShake()
	{
		// Restores the rotation of any shake in progress first, so a shaken pose is never captured
		// as the base.
		if (this.timeSinceShakeStart >= 0f)
		{
			this.EndShake();
		}
		this.timeSinceShakeStart = 0f;
		this.originalLocalRotation = base.transform.localRotation;
		// Starting from real time makes each shake follow a different part of the noise.
		this.perlinArg = Time.realtimeSinceStartup;
	}

	public void EndShake()
	{
		this.timeSinceShakeStart = -1f;
		base.transform.localRotation = this.originalLocalRotation;
	}
}
