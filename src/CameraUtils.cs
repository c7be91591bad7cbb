using UnityEngine;


	public class CameraUtils
	{
		public static float FocalLength(Camera camera)
		{
			// Reciprocal of tan of half the field of view: 90 degrees gives 1.
			return 1 / Mathf.Tan(Mathf.Deg2Rad * camera.fieldOfView / 2);
		}
	
		public static void FillScreenFitAspect(Camera cam, float aspectRatio)
		{
			float screenAspect = (float)Screen.width/(float)Screen.height;
			
			// letterbox
			if (screenAspect > aspectRatio)
			{
				float inset = 1-(aspectRatio/(screenAspect));
				cam.rect = new Rect(inset/2,0,1-inset,1);
			}
			// pillarbox
			else
			{
				// Screen narrower: bars top and bottom, with height screen/target of the full
				// height.
				float inset = 1-(screenAspect/(aspectRatio));
				cam.rect = new Rect(0,inset/2,1,1-inset);
			}
		}
	}
