using ElvaRen.Framework;
using UnityEngine;

/// <summary>
/// Owns the render settings in use (fog, ambient light, sun) and blends them towards the settings
/// a section or action asks for, writing the result into the scene every frame of the blend.
/// </summary>
public class RenderSettingsHandler : MonoSingleton<RenderSettingsHandler>
{
	public AnimationCurve fogLerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve lightLerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public DirectionalLightStatics directionalLightStatics = new DirectionalLightStatics();

	private RenderAndEffectSettings current;
	private RenderAndEffectSettings from;
	private RenderAndEffectSettings to;
	private float lerpDuration;
	private float lerpTime;

	protected override void Awake()
	{
		base.Awake();
		current = gameObject.AddComponent<RenderAndEffectSettings>();
		from = gameObject.AddComponent<RenderAndEffectSettings>();
		current.SetFromSceneSettings();
	}

	/// <summary>
	/// Blends from the settings in use to these over duration seconds; 0 switches at once.
	/// </summary>
	public static void LerpToSettings(RenderAndEffectSettings settings, float duration)
	{
		Instance.from.CopyFrom(Instance.current);
		Instance.to = settings;
		Instance.lerpDuration = duration;
		Instance.lerpTime = 0f;
		Instance.UpdateLerp();
	}

	/// <summary>
	/// A newly loaded scene comes with its own render settings: the lerp material is set up again
	/// and the settings in use are written back into the scene.
	/// </summary>
	public static void ResetRT()
	{
		Instance.directionalLightStatics.ResetLerpMaterial();
		Instance.ApplyToScene();
	}

	void Update()
	{
		if (to != null)
		{
			lerpTime += Time.deltaTime;
			UpdateLerp();
		}
	}

	private void UpdateLerp()
	{
		float t = lerpDuration > 0f ? Mathf.Clamp01(lerpTime / lerpDuration) : 1f;
		RenderAndEffectSettings.Lerp(from, to, t, ref current);
		ApplyToScene();
		if (t >= 1f)
		{
			to = null;
		}
	}

	private void ApplyToScene()
	{
		RenderSettings.fogColor = current.fogSettings.fogColor;
		RenderSettings.fogDensity = current.fogSettings.fogDensity;
		RenderSettings.fogStartDistance = current.fogSettings.fogStartDistance;
		RenderSettings.fogEndDistance = current.fogSettings.fogEndDistance;
		RenderSettings.ambientLight = current.ambientLightSettings.ambientLight;
	}
}
