// Stand-in for the engine's textures: blank images of the given size that keep the pixels set on them.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// Format and mipmap are ignored: every pixel is kept as a Color.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public bool useMipMap { get; set; }
		/// <summary>
		/// Allocates nothing and reports success.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
}
