using UnityEngine;
using ElvaRen.Framework;

/// <summary>
/// One beam stage of the tank boss: how long it lasts and how it turns toward Lemmy meanwhile.
/// </summary>
[System.Serializable]
[Category("Boss")]
public class BeamStageSO : ScriptableObject
{
	public float duration = 3;
	public AnimationCurve rotationCurve;
	public float rotationSpeedScale = 1;
}
