/*
 * Before each cull, sets the camera's far plane one unit past the fog end, never below the near
 * plane, and paints the background in the fog colour.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ApplyLinearFogSettingsToCam : MonoBehaviour
{
	private Camera cachedCam;

	void Start ()
	{
	
	}
	
	void OnPreCull()
	{
		if( cachedCam == null )
		{
			cachedCam = GetComponent<Camera>();
		}
		cachedCam.farClipPlane = (Mathf.Max(RenderSettings.fogEndDistance, cachedCam.nearClipPlane) + 1);
		cachedCam.backgroundColor = RenderSettings.fogColor;
	}
}
