/*
 * Checks framework helpers on the test engine loop. StickToTransform keeps a follower at its
 * offset from a target that moves and turns, and leaves disabled stickers out. RealTimeAnimation
 * advances its clip while Time.timeScale is 0 and drops the clip after its end. MonoSingleton and
 * MonoRSCSingleton create one instance that outlives a level load and is not made again once
 * destroyed; the resource kind is instantiated from the path its creator struct gives. Each
 * singleton test has its own nested type.
 */
using ElvaRen.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FrameworkTests
	{
		class Clock : MonoSingleton<Clock>
		{
		}

		class Stopped : MonoSingleton<Stopped>
		{
		}

		/// <summary>
		/// Given as the second type argument of MonoRSCSingleton, it supplies the path Spawner's
		/// prefab is instantiated from.
		/// </summary>
		struct SpawnerPath : SingletonCreator
		{
			public string ResourcePath { get { return "Tests/RSC_Spawner"; } }
		}

		class Spawner : MonoRSCSingleton<Spawner, SpawnerPath>
		{
		}

		public FrameworkTests()
		{
			TestWorld.Reset();
		}

		/// <summary>
		/// Compares by distance under 1e-4 because a rotated position carries float error; the
		/// message shows both vectors.
		/// </summary>
		static void AssertNear(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
		}

		[Fact]
		public void StuckObjectKeepsItsOffsetFromAMovingTarget()
		{
			var target = new GameObject("Target");
			var follower = new GameObject("Follower");
			follower.transform.position = new Vector3(0f, 2f, 0f);
			// The offset is taken as it stands now: (0,2,0) from a target at the origin.
			StickToTransform.StickTo(follower, target.transform);

			target.transform.position = new Vector3(5f, 0f, 0f);
			// The target moves to (5,0,0) and turns 90° about z. That rotates the offset (0,2,0)
			// to (-2,0,0), so the follower should end at (3,0,0).
			target.transform.rotation = Quaternion.AngleAxis(90f, Vector3.forward);
			EngineLoop.Frame(0.02f);

			AssertNear(new Vector3(3f, 0f, 0f), follower.transform.position);
		}

		[Fact]
		public void DisabledStickerIsLeftOutOfTheBatchUntilEnabledAgain()
		{
			var target = new GameObject("Target");
			var follower = new GameObject("Follower");
			StickToTransform sticker = StickToTransform.StickTo(follower, target.transform);

			// While disabled, the follower stays at the origin though the target moved to (4,0,0);
			// once enabled it joins the target with its zero offset.
			sticker.enabled = false;
			target.transform.position = new Vector3(4f, 0f, 0f);
			EngineLoop.Frame(0.02f);
			AssertNear(Vector3.zero, follower.transform.position);

			sticker.enabled = true;
			EngineLoop.Frame(0.02f);
			AssertNear(new Vector3(4f, 0f, 0f), follower.transform.position);
		}

		[Fact]
		public void RealTimeAnimationPlaysOnWhileTimeIsStoppedAndReleasesItsClipAfterTheEnd()
		{
			var go = new GameObject("Spinner");
			// The object stays inactive until playClip and the zero timeScale are both set.
			go.SetActive(false);
			var player = go.AddComponent<RealTimeAnimation>();
			player.playClip = new AnimationClip { name = "Spin", length = 2f };
			Time.timeScale = 0f;
			go.SetActive(true);

			EngineLoop.Frame(0.5f);
			Assert.Equal(0.5f, go.GetComponent<Animation>()["Spin"].time, 3);

			// A 2 s frame would take the clip to 2.5 s, but its time is expected to stop at its
			// length of 2, with the clip still held. The next frame releases it.
			EngineLoop.Frame(2f);
			Assert.Equal(2f, go.GetComponent<Animation>()["Spin"].time, 3);
			Assert.True(player.HasClip);
			EngineLoop.Frame(0.1f);
			Assert.False(player.HasClip);
		}

		[Fact]
		public void SingletonIsMadeOnceAndOutlivesSceneLoads()
		{
			Clock clock = Clock.Instance;
			var scenery = new GameObject("Scenery");

			// The load takes effect on the next frame, which destroys the plain scene object but
			// not the singleton, whose object is named with a leading underscore.
			Application.LoadLevel("Next");
			EngineLoop.Frame(0.02f);

			Assert.True(scenery == null);
			Assert.True(clock != null);
			Assert.Same(clock, Clock.Instance);
			Assert.Equal("_Clock", clock.name);
		}

		[Fact]
		public void SingletonIsNotMadeAgainOnceDestroyed()
		{
			// After its object is destroyed, Instance is expected to return null rather than a new
			// instance, and no Stopped is left anywhere.
			Object.Destroy(Stopped.Instance.gameObject);
			EngineLoop.Frame(0.02f);

			Assert.True(Stopped.Instance == null);
			Assert.Empty(Object.FindObjectsOfType(typeof(Stopped)));
		}

		[Fact]
		public void ResourceSingletonIsInstantiatedFromItsPrefabAndKept()
		{
			// The instance must be active, be named after its type with an underscore, and stay
			// the same across a level load.
			Spawner spawner = Spawner.Instance;

			Application.LoadLevel("Next");
			EngineLoop.Frame(0.02f);

			Assert.True(spawner != null);
			Assert.True(spawner.gameObject.activeInHierarchy);
			Assert.Equal("_Spawner", spawner.gameObject.name);
			Assert.Same(spawner, Spawner.Instance);
		}
	}
}
