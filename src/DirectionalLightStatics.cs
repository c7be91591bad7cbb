/*
 * Holds a shared 32x32 CPU-side lookup texture that is created lazily on first access and then
 * reused. Callers fill it either by copying another texture's pixels or by blending two source
 * textures, and both paths write into that one instance.
 */
using UnityEngine;

public class DirectionalLightStatics {
	public const int LUT_WIDTH = 64;
	public const int LUT_HEIGHT = 64;
	
	public Material lerpMaterial;
	
	public Texture2D m_globalLutCPU;
	
	/// <summary>
	/// Every other member goes through this getter, so they all write into the same texture,
	/// allocated once as 32x32 RGB565 without mipmaps.
	/// </summary>
	public Texture2D GlobalLutCPU {
		get {
			if (m_globalLutCPU == null)
            {
                m_globalLutCPU = new Texture2D (32, 32, TextureFormat.RGB565, false);
            }
			return m_globalLutCPU;
		}
	}
	
	public Texture globalLut {
		get {
			return GlobalLutCPU;
		}
	}
	
	public void ResetLerpMaterial() {
	}
	
	public Texture2D LerpLutCPU( Texture2D from, Texture2D to, float t ) {
		if( from == null || to == null ){
			return GlobalLutCPU;
		}
		
		// Only column 0 of each source is sampled, for rows 0 to 31, and each blended colour fills
		// the whole row, so the result is horizontal bands.
		for( int y = 0; y < 32; y++ ){
 			Color color = Color.Lerp( from.GetPixel( 0, y ), to.GetPixel( 0, y ), t );
			
			for( int x = 0; x < 32; x++ ){
				GlobalLutCPU.SetPixel( x, y, color );
			}
		}
		
		GlobalLutCPU.Apply();
		
		return GlobalLutCPU;
	}
	
	internal void SetLut( Texture2D lutTexture ) {
		if( lutTexture == null ){
			return;
		}
		for( int y = 0; y < 32; y++ ){
			for( int x = 0; x < 32; x++ ){
				GlobalLutCPU.SetPixel( x, y, lutTexture.GetPixel( x, y ));
			}
		}
	}
}
