using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The objects the run's scenes hold (the Lemmy, PoolManager and level scenes are not written),
	/// with the values those scenes give them. Prefabs the scenes point at are the test's own, under
	/// Resources/Run.
	/// </summary>
	static class RunScene
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// A fresh world; the run session is a static the game creates on first use.
		/// </summary>
		public static void Reset()
		{
			TestWorld.Reset();
			typeof(SessionHandler).GetField("gameSession", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			LemmyTouchInput.FlushDisableInputs();
		}

		/// <summary>
		/// Sets a serialized field, as the scene's data would.
		/// </summary>
		public static T Set<T>(this T target, string field, object value)
		{
			for (System.Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
				if (info != null)
				{
					info.SetValue(target, value);
					return target;
				}
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}

		public static T Get<T>(this object target, string field)
		{
			for (System.Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
				if (info != null)
				{
					return (T)info.GetValue(target);
				}
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.transform.localPosition = Vector3.zero;
			return child;
		}

		/// <summary>
		/// The PoolManager scene: one pool named "Pool", which starts the game's pooling.
		/// </summary>
		public static SpawnPool Pool()
		{
			var pool = new GameObject("Pool").AddComponent<SpawnPool>();
			typeof(PoolManager).GetMethod("Init", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { pool });
			return pool;
		}

		/// <summary>
		/// The level's main camera, looking along +z from 50 units behind the origin, and its path
		/// along +z.
		/// </summary>
		public static MainCamera Level()
		{
			var pathObject = new GameObject("MainPath");
			pathObject.SetActive(false);
			CurveNodePath path = pathObject.AddComponent<CurveNodePath>();
			var handler = new GameObject("CameraPathHandler");
			handler.SetActive(false);
			handler.AddComponent<CameraPathHandler>().Set("defaultPath", path);
			CurveNode[] nodes = new CurveNode[3];
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i] = Child(pathObject, "Node" + i).AddComponent<CurveNode>();
				nodes[i].transform.position = new Vector3(0f, 0f, -100f + 100f * i);
				if (i > 0)
				{
					nodes[i - 1].nextNode = nodes[i];
				}
			}
			pathObject.SetActive(true);
			path.Initialize(nodes[0]);
			handler.SetActive(true);

			var rig = new GameObject("MainCamera");
			rig.SetActive(false);
			rig.transform.position = new Vector3(0f, 0f, -50f);
			MainCamera camera = rig.AddComponent<MainCamera>();
			foreach (string field in new[] { "_gameplayInputCam", "_gameplayRenderCam", "_inPitstopBackCam", "_inPitstopCamera" })
			{
				camera.Set(field, Child(rig, field).AddComponent<Camera>());
			}
			camera.camShake = rig.AddComponent<ShakeObject>();
			camera.defaultCamController = rig.AddComponent<BaseCameraController>();
			rig.SetActive(true);
			return camera;
		}
	}
}
