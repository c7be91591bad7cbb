/*
 * Holds a snapshot of fog, ambient light and directional light values, and blends between two
 * snapshots. RenderAndEffectSettings.Lerp reshapes t through the handler's fog and light curves,
 * then calls each part's Lerp, writing into an existing target object. CopyFrom copies the values
 * field by field. SetFromSceneSettings reads fog and ambient values from Unity's global
 * RenderSettings but leaves the directional settings alone. DirectionalLightSettings sends
 * rotation and intensity to a connected DirectionalLight when there is one, and to private fields
 * otherwise.
 */
using UnityEngine;
using ElvaRen.Framework;

[System.Serializable]
public class RenderAndEffectSettings : MonoBehaviour
{
    public FogSettings fogSettings = new FogSettings();
    public AmbientLightSettings ambientLightSettings = new AmbientLightSettings();
    public DirectionalLightSettings directionalLightSettings = new DirectionalLightSettings();

    public RenderAndEffectSettings()
    {
    }

    /// <summary>
    /// Copies into the part objects that the field initializers have just created.
    /// </summary>
    public RenderAndEffectSettings(RenderAndEffectSettings renderSettings)
    {
        this.CopyFrom(renderSettings);
    }

    public static void Lerp(RenderAndEffectSettings startFrom, RenderAndEffectSettings to, float t, ref RenderAndEffectSettings writeTo)
    {
        // Fog and lights are remapped separately. For example, a fog curve that reads 0 at t=0.5
        // keeps the fog unchanged halfway while the lights follow their own curve.
        float fogLerpT = RenderSettingsHandler.Instance.fogLerpCurve.Evaluate(t);
        float lightLerpT = RenderSettingsHandler.Instance.lightLerpCurve.Evaluate(t);

        FogSettings.Lerp(startFrom.fogSettings, to.fogSettings, fogLerpT, ref writeTo.fogSettings);
        AmbientLightSettings.Lerp(startFrom.ambientLightSettings, to.ambientLightSettings, lightLerpT, ref writeTo.ambientLightSettings);
        DirectionalLightSettings.Lerp(startFrom.directionalLightSettings, to.directionalLightSettings, lightLerpT, ref writeTo.directionalLightSettings);
    }

    public void CopyFrom(RenderAndEffectSettings settings)
    {
        // A null source is logged and ignored, which leaves the current values unchanged.
        if (settings == null)
        {
            Debug.Log("Render Settings == NULL");
            return;
        }
        this.fogSettings.CopyFrom(settings.fogSettings);
        this.ambientLightSettings.CopyFrom(settings.ambientLightSettings);
        this.directionalLightSettings.CopyFrom(settings.directionalLightSettings);
    }

    public void SetFromSceneSettings()
    {
        this.fogSettings.SetFromSceneSettings();
        this.ambientLightSettings.SetFromSceneSettings();
    }
}

[System.Serializable]
public class DirectionalLightSettings
{
    /// <summary>
    /// With a light connected, reading returns the light's current rotation and writing rotates the
    /// light itself.
    /// </summary>
    public Quaternion rotation { get { return (connectedCustomLight != null ? connectedCustomLight.transform.rotation
                                                                            : _rotation); } set { if (connectedCustomLight != null) connectedCustomLight.transform.rotation = value; else _rotation = value; } }
    /// <summary>
    /// Works like rotation: a connected light's intensity is read and written directly, otherwise
    /// _intensity is used.
    /// </summary>
    public float intensity { get { return (connectedCustomLight != null ? connectedCustomLight.intensity : (connectedCustomLight != null ? connectedCustomLight.intensity : _intensity)); } set { if (connectedCustomLight != null) connectedCustomLight.intensity = value; else if (connectedCustomLight != null) connectedCustomLight.intensity = value; else _intensity = value; } }

    private Quaternion _rotation;
    private float _intensity;

    private Texture2D _lutTexture;
    /// <summary>
    /// Each read copies the connected light's LUT into the cached field. The setter only updates
    /// that cache, not the light.
    /// </summary>
    public Texture2D lutTexture { get { if (connectedCustomLight != null) { _lutTexture = connectedCustomLight.lutTexture; } return _lutTexture; } set { _lutTexture = value; } }


    public DirectionalLight connectedCustomLight;

    public static void Lerp(DirectionalLightSettings from, DirectionalLightSettings to, float t, ref DirectionalLightSettings writeTo)
    {
        writeTo.rotation = Quaternion.Slerp(from.rotation, to.rotation, t);
        writeTo.intensity = Mathf.Lerp(from.intensity, to.intensity, t);
       // The LUT blend is delegated to the handler's directionalLightStatics.
       writeTo.lutTexture = RenderSettingsHandler.Instance.directionalLightStatics.LerpLutCPU(from.lutTexture, to.lutTexture, t);
    }

    public void CopyFrom(DirectionalLightSettings settings)
    {
        // Goes through the properties, so copying into settings that have a connected light
        // changes that light.
        this.rotation = settings.rotation;
        this.intensity = settings.intensity;
        this.lutTexture = settings.lutTexture;
    }
}

[System.Serializable]
public class AmbientLightSettings
{
    public Color ambientLight = Color.grey;

    public AmbientLightSettings()
    {
        this.ambientLight = Color.grey;
    }

    public static void Lerp(AmbientLightSettings startFrom, AmbientLightSettings to, float t, ref AmbientLightSettings writeTo)
    {
        // Color.Lerp clamps t to 0..1, as Mathf.Lerp does in the fog blend.
        writeTo.ambientLight = Color.Lerp(startFrom.ambientLight, to.ambientLight, t);
    }

    public void CopyFrom(AmbientLightSettings settings)
    {
        this.ambientLight = settings.ambientLight;
    }

    public void SetFromSceneSettings()
    {
        // Reads Unity's global RenderSettings.
        this.ambientLight = RenderSettings.ambientLight;
    }
}

[System.Serializable]
public class FogSettings
{
    public Color fogColor = Color.black;
    /// <summary>
    /// Start and end distances apply in Unity's linear fog mode, and density applies in its
    /// exponential modes.
    /// </summary>
    public float fogStartDistance = 100;
    public float fogEndDistance = 200;
    public float fogDensity = 0.01f;

    public FogSettings() { }

    public static void Lerp(FogSettings startFrom, FogSettings to, float t, ref FogSettings writeTo)
    {
        writeTo.fogStartDistance = Mathf.Lerp(startFrom.fogStartDistance, to.fogStartDistance, t);
        writeTo.fogEndDistance = Mathf.Lerp(startFrom.fogEndDistance, to.fogEndDistance, t);
        writeTo.fogDensity = Mathf.Lerp(startFrom.fogDensity, to.fogDensity, t);
        writeTo.fogColor = Color.Lerp(startFrom.fogColor, to.fogColor, t);
    }

    public void CopyFrom(FogSettings settings)
    {
        this.fogColor = settings.fogColor;
        this.fogDensity = settings.fogDensity;
        this.fogStartDistance = settings.fogStartDistance;
        this.fogEndDistance = settings.fogEndDistance;
    }

    /// <summary>
    /// Reads all four fog values from Unity's global RenderSettings.
    /// </summary>
    public void SetFromSceneSettings()
    {
        this.fogColor = RenderSettings.fogColor;
        this.fogDensity = RenderSettings.fogDensity;
        this.fogStartDistance = RenderSettings.fogStartDistance;
        this.fogEndDistance = RenderSettings.fogEndDistance;
    }
}
