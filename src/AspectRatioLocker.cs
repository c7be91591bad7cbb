/*
 * Keeps a camera's viewport within an aspect range. On start it registers with the resolution
 * handler, sizes the viewport and subscribes to aspect-change messages, each of which resizes it
 * again. On destroy it unregisters, but only while the handler is still loaded.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class AspectRatioLocker : MonoBehaviour
{
	private Camera _cam;
	
	public Camera Cam
	{
		get {
			return _cam;
		}
	}
	public bool DontSetRenderTexture;
	
	public float minAspect = 1.333333f;
	public float maxAspect = 1.777778f;
	
	void OnDestroy() 
	{
		if (ElvaRen.Framework.MonoRSCSingleton<ElvaRen.Framework.AspectAndResolutionHandler, ElvaRen.Framework.AspectAndResolutionHandler.Creator>.IsLoaded) 
			ElvaRen.Framework.MonoRSCSingleton<ElvaRen.Framework.AspectAndResolutionHandler, ElvaRen.Framework.AspectAndResolutionHandler.Creator>.Instance.UnregisterLocker(this);
	}
	
	// Use this for initialization
	void Start ()
	{
		_cam = GetComponent<Camera>();
		// A zero event mask means no layer can trigger mouse events through this camera.
		_cam.eventMask = 0;

		if (Application.isPlaying) 
			ElvaRen.Framework.MonoRSCSingleton<ElvaRen.Framework.AspectAndResolutionHandler, ElvaRen.Framework.AspectAndResolutionHandler.Creator>.Instance.RegisterLocker(this);
		
		UpdateAspect();
		ElvaRen.Framework.MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.AspectRatioChanged>( OnAspectRatioChange, gameObject );
	}
	
	void OnAspectRatioChange( ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.AspectRatioChanged message )
	{
		UpdateAspect();
	}
	
	void UpdateAspect()
	{	
		// hack to stop camera errors when it has been destroyed and we haven't stopped updating it
		try
		{
			if( _cam == null )
			{
				_cam = GetComponent<Camera>();
			}
		}
		catch( System.Runtime.InteropServices.SEHException )
		{
			return;
		}
		
		float aspect = (float)Screen.width/(float)Screen.height;
		
		// Lock to resoltion aspect aspects
		float newaspect = aspect;
		// Clamps the screen aspect into the range. For example, a 2.0 screen with maxAspect
		// 1.777778 is framed at 1.777778, with the viewport inset at the sides.
		if( aspect>maxAspect ) {
			newaspect = maxAspect;
		}
		else if( aspect<minAspect ) {
			newaspect = minAspect;
		}
		
		CameraUtils.FillScreenFitAspect(_cam, newaspect);
	}
}
