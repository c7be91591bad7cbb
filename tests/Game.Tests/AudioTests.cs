using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker.Actions;
using Fabric;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Audio through the Fabric stand-in, which records what is posted. The audio manager is built as
	/// its scene (not written here) holds it.
	/// </summary>
	public class AudioTests
	{
		public AudioTests()
		{
			TestWorld.Reset();
			EventManager.Posted.Clear();
		}

		static FabricAudioEventTrigger Trigger(string eventName)
		{
			var trigger = (FabricAudioEventTrigger)RuntimeHelpers.GetUninitializedObject(typeof(FabricAudioEventTrigger));
			trigger.fabricEventObject = ScriptableObject.CreateInstance<FabricEventObject>();
			trigger.fabricEventObject.name = eventName;
			return trigger;
		}

		static FabricAudioManager AudioManager()
		{
			var go = new GameObject("RSC_FabricAudioManager");
			go.SetActive(false);
			FabricAudioManager manager = go.AddComponent<FabricAudioManager>();
			manager.eventManager = go.AddComponent<EventManager>();
			manager.musicVolume = new GameObject("MusicVolume").AddComponent<GroupComponent>();
			manager.sfxVolume = new GameObject("SfxVolume").AddComponent<GroupComponent>();
			go.SetActive(true);
			EngineLoop.Frame(0.02f);
			return manager;
		}

		static void Frames(float seconds)
		{
			for (float t = 0f; t < seconds; t += 0.1f)
			{
				EngineLoop.Frame(0.1f);
			}
		}

		static List<string> Posted()
		{
			return EventManager.Posted.ConvertAll(e => e._eventName);
		}

		[Fact]
		public void GameEventsPostTheirFabricEvents()
		{
			AudioManager();
			var fsm = new GameObject("Door").AddComponent<PlayMakerFSM>();
			fsm.AddState("shut");
			fsm.AddState("open", new PostFabricEvent { eventTrigger = Trigger("DoorOpen") });
			fsm.AddTransition("shut", "Open", "open");

			var swimmer = new GameObject("Swimmer");
			swimmer.SetActive(false);
			var clip = new AnimationClip { name = "Swim", length = 1f };
			Animation animation = swimmer.AddComponent<Animation>();
			animation.clip = clip;
			var stroke = new FabricAnimationEventEntry { clip = clip, eventTime = 50f, audioEvent = Trigger("Stroke") };
			swimmer.AddComponent<FabricAnimationEvent>().audioEvents = new[] { stroke };

			var biter = new GameObject("Biter");
			Animator animator = biter.AddComponent<Animator>();
			FabricMecanimStateEvent mecanim = biter.AddComponent<FabricMecanimStateEvent>();
			mecanim.audioEvents = new[] { new FabricMecanimStateEvent.FabricAnimationEventStateEntry { stateName = "Bite", audioEvent = Trigger("Bite") } };

			var hum = new GameObject("Hum").AddComponent<FabricProximityEventTrigger>();
			hum.eventTrigger = Trigger("Hum");
			hum.triggerLayer = TweakableData.lemmyLayerMask;
			var lemmy = new GameObject("Lemmy") { layer = 9 };
			lemmy.AddComponent<SphereCollider>();
			lemmy.transform.position = new Vector3(20f, 0f, 0f);

			Frames(1.5f);
			Assert.Empty(Posted());

			fsm.SendEvent("Open");
			swimmer.SetActive(true);
			animator.Play(Animator.StringToHash("Base Layer.Bite"));
			lemmy.transform.position = new Vector3(3f, 0f, 0f);
			Frames(1.5f);
			Assert.Equal(new[] { "Bite", "DoorOpen", "Hum", "Stroke" }, Posted().OrderBy(name => name));
		}
	}
}
