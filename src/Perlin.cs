using System;

/// <summary>
/// Seeded one-dimensional gradient noise: smooth, repeats every 256 units, roughly -1 to 1.
/// </summary>
public class Perlin
{
	const int Size = 256;

	readonly float[] gradients = new float[Size];

	public Perlin(int seed)
	{
		Random random = new Random(seed);
		for (int i = 0; i < Size; i++)
		{
			gradients[i] = (float)(random.NextDouble() * 2.0 - 1.0);
		}
	}

	public float Noise(float x)
	{
		int cell = (int)Math.Floor(x);
		float t = x - cell;
		float from = gradients[cell & (Size - 1)] * t;
		float to = gradients[(cell + 1) & (Size - 1)] * (t - 1f);
		// Smoothstep between the two slopes; one slope alone reaches at most 0.5, hence the 2.
		return 2f * (from + t * t * (3f - 2f * t) * (to - from));
	}
}
