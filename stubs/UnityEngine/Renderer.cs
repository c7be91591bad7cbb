// Stand-in for the engine's renderers and MeshFilter: nothing is drawn; they keep the values set on them.
// Renderer.material gives the renderer its own copy of the shared material on first use, as the engine does.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material instance;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public Material[] sharedMaterials { get; set; } = new Material[0];
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; }
		public Transform probeAnchor { get; set; }
		public int sortingOrder { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Matrix4x4 worldToLocalMatrix { get { return transform.localToWorldMatrix.inverse; } }

		public Material material
		{
			get
			{
				if (instance == null || instance != sharedMaterial)
					sharedMaterial = instance = sharedMaterial != null ? Instantiate(sharedMaterial) : new Material((Shader)null);
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public bool updateWhenOffscreen { get; set; }
	}

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}
}
