/*
 * Asset holding the tunable values of one boss shooting stage: curves, timing, fire rate, rotation
 * limited to 0–180, follow speed and bullet settings.
 */
using UnityEngine;
using ElvaRen.Framework;

[System.Serializable]
[Category("Boss")]
public class ShootingStageSO : ScriptableObject {
	
	public AnimationCurve rotationCurve;
	public AnimationCurve shootingPattern;
	
	public float duration = 3;
	public float rateOfFire = 3;
	[Range(0, 180)]
	public float rotationScale = 90;
	public float bossFollowSpeed = 175;
	
	public int bulletSpeed = 40;
	public int bulletLifetime = 10;
	

}
