using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Mobile Bloom")]
public class MobileBloom : MonoBehaviour {
	public Material material;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		if( material == null )
		{			
			// Without a material the frame is copied through unchanged, so the camera output never
			// goes blank.
			Graphics.Blit (source, destination);
			return;
		}	
		
		// Create the first level mipmap
		RenderTexture tmpBuffer1 = RenderTexture.GetTemporary ((int)(Screen.width * 0.4f), (int)(Screen.height * 0.4f), 0);
		// Create the second level mipmap
		RenderTexture tmpBuffer2 = RenderTexture.GetTemporary ((int)(Screen.width * 0.25f), (int)(Screen.height * 0.25f), 0);	
		// Create the third level mipmap
		RenderTexture tmpBuffer3 = RenderTexture.GetTemporary ((int)(Screen.width * 0.1f), (int)(Screen.height * 0.1f), 0);
		
		// Scale input pixels down to the smallest level
		Graphics.Blit (source, tmpBuffer3);
		// Blur upwards through the mipmap levels
		Graphics.Blit (tmpBuffer3, tmpBuffer2, material, 0);
		// Each pass upsamples the previous smaller buffer, e.g. on a 1000x500 screen 100x50 goes
		// to 250x125 and then 400x200.
		Graphics.Blit (tmpBuffer2, tmpBuffer1, material, 0);		
		// Pass high mipmap level to the exposure pass
		material.SetTexture("_BlurTex", tmpBuffer1);
		// Blur exposed image
		Graphics.Blit (source, destination, material, 1);		
		// Release
		RenderTexture.ReleaseTemporary (tmpBuffer1);
		// Every temporary from GetTemporary must be released each frame or the pool keeps growing.
		RenderTexture.ReleaseTemporary (tmpBuffer2);		
		RenderTexture.ReleaseTemporary (tmpBuffer3);		
		
		return;
	}
}
