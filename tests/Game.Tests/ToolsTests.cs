// The watcher's Watch calls are kept only where the editor's symbol is defined, as in the editor.
#define UNITY_EDITOR
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ElvaRen.FFWD;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Debug and development tools, mesh and geometry tools. Objects that only a scene would hold are built here as
	/// the scene holds them.
	/// </summary>
	public class ToolsTests
	{
		/// <summary>
		/// Every test starts from TestWorld.Reset: the game's statics go back to their first
		/// values, the engine and message system start empty, and Application's data folder is a
		/// new temporary folder, which the metrics test reads through persistentDataPath.
		/// </summary>
		public ToolsTests()
		{
			TestWorld.Reset();
		}

		/// <summary>
		/// Reads an instance field, public or not, by name on the owner's runtime type; if no such
		/// field is found, GetField returns null and the GetValue call throws.
		/// </summary>
		static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		/// <summary>
		/// The GameObject constructor adds the component of type T, so it is read back from the new
		/// child rather than added again.
		/// </summary>
		static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject child = new GameObject(name, typeof(T));
			child.transform.parent = parent.transform;
			return child.GetComponent<T>();
		}

		/// <summary>
		/// The comment service stand-in, started as its README command does, on a free local port.
		/// </summary>
		static Process StartCommentService(out string url)
		{
			// Binding port 0 makes the system pick a free port; the listener is stopped at once so
			// the service can bind that same port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// tests/Game.Tests/bin/<configuration>/<framework>/ -> stubs/CommentService/bin/<configuration>/<framework>/
			DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
			string program = Path.Combine(root, "stubs", "CommentService", "bin", output.Parent.Name, output.Name, "CommentService.dll");
			// The port goes in as the service's argument; the quotes keep a program path with
			// spaces as one argument, and standard output is redirected so its first line can be
			// read.
			Process service = Process.Start(new ProcessStartInfo("dotnet", "\"" + program + "\" " + port) { RedirectStandardOutput = true });
			// ReadLine blocks until the service writes its first line, so nothing is posted before
			// it is listening.
			Assert.StartsWith("listening", service.StandardOutput.ReadLine());
			url = "http://127.0.0.1:" + port;
			return service;
		}

		[Fact]
		public void DebugCommentIsPostedAndReadBackAndAMissingServiceIsReported()
		{
			// ServerUrl is passed as an out argument, so the URL is written straight into the
			// loaded settings that the button and GetComments then use.
			CommentSettings settings = CommentSettings.Load();
			Process service = StartCommentService(out settings.ServerUrl);
			try
			{
				GameObject panel = new GameObject("Comment (CP)");
				DebugCommentButton button = new GameObject("CommentButton").AddComponent<DebugCommentButton>();
				button.CommentPanel = panel.AddComponent<UICachedPanel>();
				button.inputtext = Child<UILabel>(panel, "Input");
				UIButton submit = Child<UIButton>(panel, "Submit");
				// The submit and cancel buttons are private fields, set by reflection as the
				// panel's scene data would set them.
				typeof(DebugCommentButton).GetField("submitButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, submit);
				typeof(DebugCommentButton).GetField("cancelButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, Child<UIButton>(panel, "Cancel"));
				EngineLoop.Frame(0.02f);

				// Opening the comment dialog stops time; the submit click below must start it
				// again.
				button.SendMessage("OnClick");
				Assert.True(TimeUtils.IsTimeStopped);
				// The debug UI shows the panel for the comment it asks for.
				button.CommentPanel.Open();
				button.inputtext.text = "The claw misses the eye";
				submit.SendMessage("OnClick");
				Assert.False(TimeUtils.IsTimeStopped);

				// The post is not waited for: read until it has arrived.
				Comment[] comments = new Comment[0];
				// Up to 100 tries 20 ms apart, about two seconds, stopping as soon as a comment is
				// read back.
				for (int i = 0; i < 100 && comments.Length == 0; i++)
				{
					Thread.Sleep(20);
					comments = settings.GetComments().ToArray();
				}
				Assert.Equal("The claw misses the eye", Assert.Single(comments).Text);
				Assert.Equal("Game", comments[0].Project);
			}
			finally
			{
				// The service is stopped even when an assertion fails; waiting for its exit makes
				// sure nothing is listening on the port when comments are read again below.
				service.Kill();
				service.WaitForExit();
			}

			// With no service, GetComments is expected to return nothing and write its error to
			// Console.Error; the error stream is captured here and the original writer is put back
			// in the finally block.
			TextWriter console = Console.Error;
			var errors = new StringWriter();
			Console.SetError(errors);
			try
			{
				Assert.Empty(settings.GetComments());
			}
			finally
			{
				Console.SetError(console);
			}
			Assert.Contains("Error when getting comments", errors.ToString());
		}

		[Fact]
		public void DebugProfileMenuListsTheItemsAndGivesOneToTheSaveGame()
		{
			// Both singletons are created before the menu, so they exist when it starts.
			MonoSingleton<SessionHandler>.Create();
			MonoSingleton<IdentityHandler>.Create();
			// A panel of the UI scene: its graph starts it, and it closes itself once initialized.
			GameObject panel = new GameObject("DebugProfile (CP)", typeof(PlayMakerFSM));
			panel.AddComponent<UICachedPanel>();
			UITable table = Child<UITable>(panel, "Table");
			// The one entry under the table is the row template, with its label, amount and two
			// buttons set as the scene holds them.
			DebugMenuProfileEntry template = Child<DebugMenuProfileEntry>(table.gameObject, "Entry");
			template.entryLabel = Child<UILabel>(template.gameObject, "Label");
			template.entryAmmount = Child<UILabel>(template.gameObject, "Amount");
			template.buttonGet = Child<UIButton>(template.gameObject, "Get");
			template.buttonRemove = Child<UIButton>(template.gameObject, "Remove");
			MonoSingleton<DebugProfileMenu>.Create();
			// Turned off again in the finally block even if an assertion fails.
			DebugManager.debugActive = true;
			try
			{
				// Four frames let the panel and the menu start and build their rows.
				for (int i = 0; i < 4; i++)
				{
					EngineLoop.Frame(0.02f);
				}

				DebugMenuProfileEntry[] rows = table.GetComponentsInChildren<DebugMenuProfileEntry>(false);
				// The expected rows are all item keys except those containing "Egg" or "Hammer";
				// both sides are sorted, so the order of the rows does not matter.
				string[] keys = ItemLibrary.AllItems.Select(pair => pair.Key).Where(key => !key.Contains("Egg") && !key.Contains("Hammer")).ToArray();
				Assert.Equal(keys.OrderBy(key => key), rows.Select(row => row.entryLabel.text).OrderBy(key => key));
				DebugMenuProfileEntry doubler = rows.Single(row => row.entryLabel.text == "Temp_Doubler");
				// The amount shows the owned count in parentheses: "(0)" before the Get click,
				// "(1)" after it.
				Assert.Equal("(0)", doubler.entryAmmount.text);

				doubler.buttonGet.SendMessage("OnClick");
				EngineLoop.Frame(0.02f);
				Assert.Equal("(1)", doubler.entryAmmount.text);
				Assert.Contains("Temp_Doubler", SaveGameHelper.TransactionData);
			}
			finally
			{
				DebugManager.debugActive = false;
			}
		}

		[Fact]
		public void PerformanceMetricsWriteEachSectionsFrameRateWhereLemmyWasAndTheLabelShowsIt()
		{
			// The temporary folder TestWorld.Reset set up, where the metrics files are written.
			string folder = Application.persistentDataPath;
			MonoSingleton<TimeUtils>.Create();
			PerformanceMetrics.Create();
			UILabel fps = new GameObject("FPS").AddComponent<LabelFPS>().GetComponent<UILabel>();
			Lemmy lemmy = new GameObject("Lemmy").AddComponent<Lemmy>();
			// Its start needs the animator of Lemmy's scene.
			lemmy.enabled = false;
			lemmy.transform.position = new Vector3(5f, 2f, 0f);
			LevelSection[] sections = new LevelSection[2];
			for (int i = 0; i < sections.Length; i++)
			{
				sections[i] = new GameObject("Section" + i).AddComponent<LevelSection>();
				// Sections start through the level sections loader of the level scene.
				sections[i].enabled = false;
				sections[i].databaseReference = ScriptableObject.CreateInstance<LevelSectionDatabaseEntry>();
				// Both sections sit at (3, 0, 0), so Lemmy at (5, 2, 0) is at (2, 2, 0) relative
				// to them.
				sections[i].transform.position = new Vector3(3f, 0f, 0f);
			}
			for (int i = 0; i < 20; i++)
			{
				EngineLoop.Frame(1f / 32f);
			}

			sections[0].EnterSection();
			// 40 frames of 1/32 s are 1.25 s in section 0: entries at 0.5 s and 1.0 s, so two are
			// expected.
			for (int i = 0; i < 40; i++)
			{
				EngineLoop.Frame(1f / 32f);
			}
			sections[1].EnterSection();
			EngineLoop.Frame(1f / 32f);

			// An entry every half second: frame rate, its minimum and maximum, Lemmy's place in the section, time.
			byte[] record = File.ReadAllBytes(Path.Combine(folder, "PerformanceMetrics_Section0.bytes"));
			// Each entry is seven four-byte floats, 28 bytes, so two entries make 56 bytes.
			Assert.Equal(2 * 28, record.Length);
			float[] entry = new float[7];
			// The second entry: index 0 is the frame rate, 1 its minimum, 2 its maximum, 3 to 5
			// Lemmy's place; frames of 1/32 s give 32, checked to two decimal places.
			Buffer.BlockCopy(record, 28, entry, 0, 28);
			Assert.Equal(32f, entry[0], 2);
			Assert.Equal(32f, entry[2], 2);
			Assert.Equal(new Vector3(2f, 2f, 0f), new Vector3(entry[3], entry[4], entry[5]));
			Assert.Equal("32", fps.text);
			// The first entry's minimum too.
			Buffer.BlockCopy(record, 0, entry, 0, 28);
			Assert.Equal(32f, entry[1], 2);
		}

		[Fact]
		public void DebugGraphAndWatcherCollectTheirValues()
		{
			DebugGraphTest graphTest = new GameObject("Graph").AddComponent<DebugGraphTest>();
			new GameObject("Watcher").AddComponent<DebugWatcher>();
			// One frame of 0.1 s lets the graph test feed its first value to the graph.
			EngineLoop.Frame(0.1f);

			// The graph hands each value to its shader, scaled from its range (-1 to 1) to 0 to 1.
			IDictionary shaderValues = (IDictionary)Field(Field(Field(graphTest, "graph"), "material"), "values");
			Assert.Equal((Mathf.Sin(Time.time * 5f) + 1f) / 2f, (float)shaderValues["_Data"], 5);

			// A second Watch under the same key replaces the value and the category: "Eyes" ends
			// at "3" with MT, and values are kept as strings, so true reads "True".
			DebugWatcher.Watch("Eyes", 2);
			DebugWatcher.Watch("Eyes", 3, DebugWatcher.DebugCategory.MT);
			DebugWatcher.Watch("Grabbing", true);
			IDictionary watched = (IDictionary)typeof(DebugWatcher).GetField("dictionary", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Assert.Equal("3", Field(watched["Eyes"], "v"));
			Assert.Equal(DebugWatcher.DebugCategory.MT, Field(watched["Eyes"], "cat"));
			Assert.Equal("True", Field(watched["Grabbing"], "v"));
		}

		[Fact]
		public void MeshToolsBuildTheirShapes()
		{
			// IcosaHedron is looked up by name in the assembly that holds GeoSphere.
			Type icosaHedron = typeof(GeoSphere).Assembly.GetType("IcosaHedron");
			Vector3[] icosaVerts = (Vector3[])icosaHedron.GetMethod("regularIcosaVerts").Invoke(null, null);
			Assert.Equal(12, icosaVerts.Length);
			Assert.All(icosaVerts, v => Assert.Equal(1f, v.magnitude, 4));

			// The geo sphere gizmo draws 5 * segments strips of 4 * segments + 2 points on the sphere.
			Vector4[,] strips = (Vector4[,])icosaHedron.GetMethod("GeoSphereStrips").Invoke(null, new object[] { 2f, 3 });
			Assert.Equal(15, strips.GetLength(0));
			Assert.Equal(14, strips.GetLength(1));
			Assert.All(strips.Cast<Vector4>(), p => Assert.True(p.w == 2f && Mathf.Abs(new Vector3(p.x, p.y, p.z).magnitude - 1f) < 1e-4f));

			Facet3[] facets = new Facet3[128];
			// The returned facet count must fill the whole 128-entry array, and each facet's third
			// point lies on the unit sphere.
			Assert.Equal(128, OctaHedron.Create(facets, 2));
			Assert.All(facets, f => Assert.Equal(1f, f.p3.magnitude, 4));

			Mesh quad = MeshTools.CreateQuad();
			Assert.Equal(4, quad.vertexCount);
			// One quad: 4 vertices and two triangles, 6 indices.
			Assert.Equal(6, quad.triangles.Length);
		}

		[Fact]
		public void GeometryChunksArePackedInTheirOrderAlongThePath()
		{
			GameObject level = new GameObject("Level");
			ChunkGeometryAlongPath chunker = level.AddComponent<ChunkGeometryAlongPath>();
			// Eight vertices hold two quads, so three chunks fill one pack and leave one quad for
			// a second.
			chunker.MaxVertsPerChunkpack = 8;
			CurveNode start = new GameObject("Start").AddComponent<CurveNode>();
			start.nextNode = new GameObject("End").AddComponent<CurveNode>();
			start.nextNode.transform.position = new Vector3(0f, 0f, 100f);
			chunker.Path = new GameObject("Path").AddComponent<CurveNodePath>();
			chunker.Path.Initialize(start);
			// The chunks are made out of order; the packs follow the path from z = 0, so the first
			// pack holds the chunks at 10 and 40.
			foreach (float z in new[] { 70f, 10f, 40f })
			{
				GameObject chunk = new GameObject("Chunk", typeof(MeshFilter), typeof(MeshRenderer), typeof(GeometryChunk));
				chunk.GetComponent<MeshFilter>().sharedMesh = MeshTools.CreateQuad();
				chunk.transform.parent = level.transform;
				chunk.transform.position = new Vector3(0f, 0f, z);
			}

			chunker.OnPreBuildOptimize();

			// Searching inactive children too confirms that no GeometryChunk is left after
			// packing.
			Assert.Empty(level.GetComponentsInChildren<GeometryChunk>(true));
			Mesh[] packs = level.GetComponentsInChildren<GeometryChunkPack>().Select(pack => pack.GetComponent<MeshFilter>().sharedMesh).ToArray();
			Assert.Equal(2, packs.Length);
			Assert.Equal(8, packs[0].vertexCount);
			Assert.Equal(12, packs[0].triangles.Length);
			// Each quad spans one unit either side of its chunk in z: the chunk at 10 gives 9 and
			// 11, the one at 40 gives 39 and 41.
			Assert.Equal(new[] { 9f, 11f, 39f, 41f }, packs[0].vertices.Select(v => v.z).Distinct().OrderBy(z => z));
			Assert.Equal(4, packs[1].vertexCount);
			Assert.Equal(6, packs[1].triangles.Length);
		}

		[Fact]
		public void SkinnedMeshIsBakedInItsBonesPose()
		{
			GameObject model = new GameObject("Model");
			SkinnedMeshRenderer skin = Child<SkinnedMeshRenderer>(model, "Body");
			Transform bone = new GameObject("Bone").transform;
			bone.parent = model.transform;
			bone.position = new Vector3(0f, 1f, 0f);
			Mesh mesh = MeshTools.CreateQuad();
			mesh.subMeshCount = 2;
			mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
			mesh.SetTriangles(new[] { 2, 1, 3 }, 1);
			// Every vertex follows bone 0 fully, and the identity bind pose lets the bone's
			// placement alone move the mesh.
			mesh.boneWeights = Enumerable.Repeat(new BoneWeight { boneIndex0 = 0, weight0 = 1f }, 4).ToArray();
			mesh.bindposes = new[] { Matrix4x4.identity };
			skin.sharedMesh = mesh;
			skin.bones = new[] { bone };
			SkinnedMeshBaker baker = new GameObject("Baker").AddComponent<SkinnedMeshBaker>();

			baker.Bake();

			// The baked parent, then a static mesh for each sub-mesh.
			Assert.Equal(3, baker.bakedObjects.Count);
			// The skinned renderer is switched off once its baked copy exists.
			Assert.False(skin.enabled);
			Mesh baked = baker.bakedObjects[1].GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(4, baked.vertexCount);
			Assert.Equal(new[] { 0, 1, 2 }, baked.triangles);
			// The quad's first vertex, raised by the bone's one unit in y.
			Assert.Equal(new Vector3(1f, 1f, 1f), baked.vertices[0]);
			Assert.Equal(new[] { 2, 1, 3 }, baker.bakedObjects[2].GetComponent<MeshFilter>().sharedMesh.triangles);
		}

		[Fact]
		public void ChildMeshesAreCombinedByPrefix()
		{
			GameObject wall = new GameObject("Wall");
			CombineByPrefix combiner = wall.AddComponent<CombineByPrefix>();
			// Children whose names start with "col_" are combined into a collider; "brick" has no
			// group and is combined on its own.
			combiner.prefixGroups = new[] { new PrefixCombineType { prefix = "col_", toCollider = true } };
			foreach (string name in new[] { "col_a", "brick", "col_b" })
			{
				Child<MeshFilter>(wall, name).sharedMesh = MeshTools.CreateQuad();
			}

			wall.SendMessage("Combine");

			// The collider mesh from col_a and col_b: its renderer is off, and it holds both
			// quads, 8 vertices and 12 indices.
			Transform colliders = wall.transform.Find("Combined mesh0");
			Assert.False(colliders.GetComponent<Renderer>().enabled);
			Assert.Equal(8, colliders.GetComponent<MeshCollider>().sharedMesh.vertexCount);
			Assert.Equal(12, colliders.GetComponent<MeshCollider>().sharedMesh.triangles.Length);
			Mesh visible = wall.transform.Find("Combined mesh1").GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(4, visible.vertexCount);
			Assert.Equal(6, visible.triangles.Length);
		}

		[Fact]
		public void BuildVersionLabelShowsTheBuildInfoOrSaysThereIsNone()
		{
			UILabel label = new GameObject("Version").AddComponent<LabelBuildVersion>().GetComponent<UILabel>();
			EngineLoop.Frame(0.02f);
			// The text comes from Resources/BuildInfo.json in the test's output folder.
			Assert.Equal("local main(0)", label.text);

			string shipped = Path.Combine(AppContext.BaseDirectory, "Resources", "BuildInfo.json");
			// The file is moved aside and always moved back, so later tests still find it.
			File.Move(shipped, shipped + ".away");
			try
			{
				// The statics go back to their first values, so build info read by the first label
				// is not reused.
				TestWorld.Reset();
				label = new GameObject("Version").AddComponent<LabelBuildVersion>().GetComponent<UILabel>();
				EngineLoop.Frame(0.02f);
				Assert.Equal("no build info", label.text);
			}
			finally
			{
				File.Move(shipped + ".away", shipped);
			}
		}
	}
}
