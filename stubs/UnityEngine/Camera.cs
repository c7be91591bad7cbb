// Stand-in for UnityEngine.Camera: renders nothing; keeps its settings and converts between world, viewport and
// screen points with a perspective projection over the stand-in Screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in EngineLoop.FindAll(typeof(Camera)))
					if (((Camera)o).enabled && ((Camera)o).gameObject.tag == "MainCamera")
						return (Camera)o;
				return null;
			}
		}

		float PixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }
		float PixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }

		/// <summary>Half the view's height and width at distance 1.</summary>
		Vector2 HalfView
		{
			get
			{
				float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * PixelWidth / PixelHeight, h);
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView;
			return new Vector3((p.x / (p.z * half.x) + 1f) * 0.5f, (p.y / (p.z * half.y) + 1f) * 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView;
			var p = new Vector3((position.x * 2f - 1f) * half.x * position.z, (position.y * 2f - 1f) * half.y * position.z, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			// Unlike Unity, the rect's x and y offsets are not subtracted, so a camera whose rect
			// does not start at 0,0 gets shifted viewport points.
			return new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z);
		}

		/// <summary>
		/// Public in Unity, private here; it likewise adds no rect offset.
		/// </summary>
		Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * PixelWidth, position.y * PixelHeight, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			position.z = nearClipPlane;
			Vector3 origin = ScreenToWorldPoint(position);
			return new Ray(origin, origin - transform.position);
		}
	}
}
