/*
 * Drives a global vertex-ripple shader effect as a ring whose radius grows each frame from
 * minDistance until it passes maxDistance, after which the component switches itself off.
 * EnterExpansion resets the radius, turns on the BOMBRIPPLE_ACTIVE keyword and enables the
 * component. Update then advances the radius by expansionRate scaled by the expansion curve and
 * pushes position, radius and wave shape to _RippleData and _RippleParams. StopExpansion resets
 * the radius and zeroes the shader values. These are global shader values, so several active
 * instances would overwrite each other.
 */
using UnityEngine;

[System.Serializable]
public class BombRippleSetup
{
	public bool useRealDeltaTime = false;
	
	public float waveFalloff = 45;
	public float waveBuildup = 4;
	public float waveHeight = 10;
	
	public float expansionRate = 3000;
	public AnimationCurve expansionCurve = AnimationCurve.Linear(0, 1, 1, 1);
}
[System.Serializable]
public class BombRippleMotion
{
	public float radius = 10;
	public float minDistance = 20;
	public float maxDistance = 250;
	
	public AnimationCurve waveWave = AnimationCurve.Linear(0, 1, 1, 0);
}

[ExecuteInEditMode]
public class BombRippleEffect : MonoBehaviour
{	
	public BombRippleSetup wave = new BombRippleSetup();
	public BombRippleMotion motion = new BombRippleMotion();

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "LightGizmo.tiff", true);
		Gizmos.DrawWireSphere(transform.position, motion.radius);
	}
	
	// Make sure the ripple shader does not stay active when the effect starts out disabled
	void Awake()
	{
		SetRippleEnabled(false);	
	}
	
	void Update()
	{
		// Progress through the expansion, clamped to [0,1], is the input to the expansion curve;
		// e.g. radius 125 with maxDistance 250 evaluates the curve at 0.5.
		float radiusClamped = Mathf.Clamp01(motion.radius / motion.maxDistance);
		
		if(wave.useRealDeltaTime)
			motion.radius += wave.expansionRate * TimeUtils.deltaTimeIgnoreTimescale * wave.expansionCurve.Evaluate(radiusClamped);
		else
			motion.radius += wave.expansionRate * Time.deltaTime * wave.expansionCurve.Evaluate(radiusClamped);
		
		// Disabling in StopExpansion stops Update until EnterExpansion runs again.
		if(motion.radius > motion.maxDistance)
		{
			StopExpansion();
			return;
		}
		else
			UpdateShader();
	}
	
	// Call at any time to make the shader look how you want it to!
	public void SetRadius(float radius)
	{
		motion.radius = radius;
		UpdateShader();
	}
	
	void UpdateShader()
	{
		// The default curve falls from 1 to 0, so the wave weakens as the radius nears
		// maxDistance.
		float wavestrength = motion.waveWave.Evaluate(motion.radius/motion.maxDistance);
		wavestrength  = wavestrength < 0 ? 0 : wavestrength;
		wavestrength = wavestrength > 1 ? 1 : wavestrength;
		
		Vector4 data = transform.position;
		data.w = motion.radius;

		Vector4 param = Vector4.zero;
		// Falloff and buildup are sent as reciprocals, and values under 0.01 are replaced by 0.01;
		// e.g. falloff 45 at strength 0.5 gives -1/22.5.
		param[0] = -1 / (wave.waveFalloff  < 0.01f ? 0.01f : wave.waveFalloff  * wavestrength);
		param[1] = 1 / (wave.waveBuildup  < 0.01f ? 0.01f :  wave.waveBuildup * wavestrength);
		param[2] = wave.waveHeight < 0.01f ? 0.01f : wave.waveHeight * wavestrength;

		Shader.SetGlobalVector("_RippleData", data);
		Shader.SetGlobalVector("_RippleParams", param);
	}
	
	public void EnterExpansion()
	{
		motion.radius = motion.minDistance;
		SetRippleEnabled(true);
		enabled = true;
	}
	public void StopExpansion()
	{
		motion.radius = motion.minDistance;
		SetRippleEnabled(false);	
		enabled = false;
	}
	public static void SetRippleEnabled(bool state)
	{
		if(state)
		{
			// Use our shader feature BOMBRIPPLE_ACTIVE to peform the vertex operations we want
			Shader.EnableKeyword("BOMBRIPPLE_ACTIVE");
			Shader.DisableKeyword("BOMBRIPPLE_INACTIVE");
		}
		else
		{
			Shader.SetGlobalVector("_RippleParams", Vector4.zero);
			Shader.SetGlobalVector("_RippleData", Vector4.zero);
			Shader.DisableKeyword("BOMBRIPPLE_ACTIVE");
			Shader.EnableKeyword("BOMBRIPPLE_INACTIVE");
		}
	}
}
