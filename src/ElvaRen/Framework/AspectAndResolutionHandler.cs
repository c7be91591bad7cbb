/*
 * Tracks screen size and aspect, sends resolution and aspect messages when they change, and sets
 * the rendering resolution for registered aspect lockers. UseScreenSetResolution returns true, so
 * SetRenderTextureResolution changes the screen resolution directly. The render-texture path is
 * skipped: that path would give the lockers' cameras a shared texture and blit it to the screen
 * with an extra camera. Update polls the screen each frame, applies the static MaxWidth cap by
 * scaling the resolution down, and refreshes the UI size multiplier.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.GraphicsMessages;

namespace ElvaRen.Framework
{
	public class AspectAndResolutionHandler : MonoRSCSingleton<AspectAndResolutionHandler, AspectAndResolutionHandler.Creator>
	{
		public RenderTexture TargetTexture;
		public Material RenderMaterial;
		
		public struct Creator : SingletonCreator
		{
			public string ResourcePath { get { return "Core/RSC_AspectAndResolutionHandler"; } }
		}
		
		public float MinAspect = 1.3333333f;
		public float MaxAspect = 1.7777778f;
		

		/// <summary>
		/// Always true, so the blit camera in Awake and the texture branch of
		/// SetRenderTextureResolution are used only when this is false.
		/// </summary>
		public static bool UseScreenSetResolution { get { return true; } }
		
		private int ScreenWidth;
		private int ScreenHeight;
		
		private float _aspectRatio;
		
		private List<AspectRatioLocker> _lockers = new List<AspectRatioLocker>();
		
		/// <summary>
		/// -1 means no cap. Update compares it each frame with the static MaxWidth, so a change to
		/// that field is picked up there.
		/// </summary>
		private int _maxWidth = -1;
		
		// Used for UI
		private float _screenInchesMultiplier = 1;
		public float ScreenInchesMultiplier
		{
			get { return _screenInchesMultiplier; }
		}
		
		private Camera blitCamera;
		
		protected override void Awake()
		{
			base.Awake();
			
			ScreenWidth     = Screen.width;
			ScreenHeight    = Screen.height;

			UpdateScreenSizeMultiplier();
			
			_aspectRatio    = (float)Screen.width/(float)Screen.height;
			
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder( this.gameObject );
			
			TargetTexture = null;
			
			if( !UseScreenSetResolution )
			{
				blitCamera = gameObject.AddComponent<Camera>();
				blitCamera.clearFlags = CameraClearFlags.Nothing;
				// The very high depth makes this camera render after the others. The empty culling
				// mask means it draws no scene objects, only the blit in OnPostRender.
				blitCamera.depth = 100000;
				blitCamera.cullingMask = 0;
				blitCamera.enabled = false;
				blitCamera.eventMask = 0;
			}

			Application.targetFrameRate = 60;
		}
		
		public void SetRenderTextureResolution(int width, int height, bool pointFiltering = false)
		{
			if( UseScreenSetResolution ) {
				Screen.SetResolution( width, height, true );
				return;
			}
			
			// At native size, the lockers render straight to the screen again, the texture is
			// released and blitting stops.
			if( width==Screen.width && height==Screen.height ) 
			{
				for(int i=0;i<_lockers.Count;i++)
				{
					if( !_lockers[i].DontSetRenderTexture ) 
					{
						_lockers[i].Cam.targetTexture = null;
					}
				}
				if( TargetTexture!=null ) 
				{
					TargetTexture.Release();
					TargetTexture = null;
				}
				blitCamera.enabled = false;
				return;
			}
			
			// Release old texture
			if( TargetTexture!=null ) TargetTexture.Release();
			
			TargetTexture = new RenderTexture(width, height, 1);
			if( pointFiltering ) {
				TargetTexture.filterMode = FilterMode.Point;
			}
			
			// Apply
			blitCamera.enabled = true;
			for(int i=0;i<_lockers.Count;i++)
			{
				if( !_lockers[i].DontSetRenderTexture ) 
				{
					_lockers[i].Cam.targetTexture = TargetTexture;
				}
			}
			
			
		}
		
		public void RegisterLocker(AspectRatioLocker locker)
		{
			_lockers.Add( locker );
			// A locker that registers after a texture exists gets the texture at once, as in the
			// loop in SetRenderTextureResolution.
			if( !locker.DontSetRenderTexture && TargetTexture!=null ) 
			{
				locker.Cam.targetTexture = TargetTexture;
			}
		}
		
		public void UnregisterLocker(AspectRatioLocker locker)
		{
			_lockers.Remove( locker );
		}
		
		public static int MaxWidth = -1;
		void Update()
		{
			if( MaxWidth!=_maxWidth ) {
				SetMaxWidth(MaxWidth);
			}
			
			float aspect = (float)Screen.width/(float)Screen.height;
			
			if( (ScreenWidth!=Screen.width || ScreenHeight!=Screen.height) ) 
			{
				// Example: MaxWidth 1280 on a 2560x1440 screen gives a scale of 0.5 and a
				// resolution of 1280x720.
				if( _maxWidth!=-1 && Screen.width>_maxWidth ) {
					float scale = (float)_maxWidth/(float)Screen.width;
					SetRenderTextureResolution( Mathf.RoundToInt(scale*(float)Screen.width), Mathf.RoundToInt(scale*(float)Screen.height) );
				}
				else {
					SetRenderTextureResolution( Screen.width, Screen.height );
				}
				// Stores the new size so this branch runs once per change.
				ScreenWidth  = Screen.width;
				ScreenHeight = Screen.height;

                UpdateScreenSizeMultiplier();

                MessageSystem.Send(new ResolutionChanged());
                MessageSystem.Send(new GameViewChanged(Input.deviceOrientation));
			}
			
			// Aspect is compared separately from size, so a size change that keeps the ratio sends
			// no AspectRatioChanged.
			if( aspect!=_aspectRatio ) 
			{
				_aspectRatio = aspect;
				MessageSystem.Send(new AspectRatioChanged(_aspectRatio));
			}
		}

        public void UpdateScreenSizeMultiplier()
        {
            // Maps the screen's physical size in inches, x component, through a tweakable curve.
            _screenInchesMultiplier = TweakableData.Instance.ScreenInchesTargetSizeMultiplier.Evaluate(ScreenTools.ScreenSizeInches.x);
        }
		
		public void SetMaxWidth(int maxWidth)
		{
			_maxWidth = maxWidth;
			if( _maxWidth!=-1 && Screen.width>_maxWidth ) {
				float scale = (float)_maxWidth/(float)Screen.width;
				SetRenderTextureResolution( Mathf.RoundToInt(scale*(float)Screen.width), Mathf.RoundToInt(scale*(float)Screen.height) );
			}
		}
		
		public void OnPostRender()
		{
			if( TargetTexture==null ) return;
			if( !RenderMaterial ) {
				RenderMaterial = new Material( Shader.Find("SimpleBlit") );
			}
			
			Graphics.Blit( TargetTexture, RenderMaterial );
		}
		
		public static void SetResolutionFromHeight(int newHeight)
		{
			float aspect = (float)Screen.width/(float)Screen.height;
			// Keeps the screen aspect: 720 on a 16:9 screen gives a width of 1280.
			Instance.SetRenderTextureResolution( Mathf.RoundToInt(newHeight*aspect), newHeight );
		}
		
		public static void SetResolutionFromSlimmest(int pixels, bool pointFiltering = false)
		{
			float aspect = (float)Screen.width/(float)Screen.height;
			
			// pixels sets the shorter side. Landscape 16:9 with 720 gives 1280x720; in portrait,
			// pixels becomes the width.
			if( aspect>1 ) {
				Instance.SetRenderTextureResolution(
					Mathf.RoundToInt(aspect*pixels), pixels,
					pointFiltering );
			}
			else {
				Instance.SetRenderTextureResolution(
					pixels, Mathf.RoundToInt(pixels/aspect),
					pointFiltering );
			}
		}
	}

}
