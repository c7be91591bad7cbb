using UnityEngine;

/// <summary>
/// One frame-rate sample of a level section, at Lemmy's position in that section.
/// </summary>
public struct PerfMetrics
{
	public float fps;
	public float fpsMin;
	public float fpsMax;
	public Vector3 position;
	public byte[] bytes;
}
