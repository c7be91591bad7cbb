/*
 * Checks that game events post their Fabric events and that music picks a track and switches
 * creature-count layers. It also checks that saved volume settings are applied and changed, and
 * that a reverb zone posts enter and exit events as it moves. Each test resets TestWorld and
 * clears EventManager.Posted, the static list every assertion reads through Posted(). AudioManager
 * wires the manager while it is inactive, then activates it and runs one frame before the test
 * acts. Trigger names a FabricEventObject after its event, so postings are compared by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker.Actions;
using ElvaRen.Tentacles2Touch;
using Fabric;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Fabric.VolumeMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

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
			// GetUninitializedObject runs no constructor or field initializer. Only
			// fabricEventObject is set, and its name is what Posted() later reports.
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
			// One 0.02 s frame lets the manager's start-up run, so saved volumes are already
			// applied when AudioManager returns.
			EngineLoop.Frame(0.02f);
			return manager;
		}

		static void Frames(float seconds)
		{
			// Accumulates 0.1 s steps. Float rounding can make the frame count differ by one from
			// seconds / 0.1.
			for (float t = 0f; t < seconds; t += 0.1f)
			{
				EngineLoop.Frame(0.1f);
			}
		}

		/// <summary>
		/// A field the scene sets in the inspector.
		/// </summary>
		static FieldInfo Field(object target, string name)
		{
			// Finds only non-public instance fields declared on the target's runtime type. A wrong
			// name gives null, and the caller's SetValue or GetValue then throws a
			// NullReferenceException.
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
		}

		static List<string> Posted()
		{
			// Keeps the posting order; the music and reverb tests compare in that order, while the
			// first test sorts.
			return EventManager.Posted.ConvertAll(e => e._eventName);
		}

		/// <summary>
		/// Four kinds of trigger are set up: an FSM state action, an animation-clip event, a
		/// Mecanim state and a proximity trigger. None may post during 1.5 s idle. After each one's
		/// condition is met, each posts once within the next 1.5 s.
		/// </summary>
		[Fact]
		public void GameEventsPostTheirFabricEvents()
		{
			AudioManager();
			var fsm = new GameObject("Door").AddComponent<PlayMakerFSM>();
			fsm.AddState("shut");
			fsm.AddState("open", new PostFabricEvent { eventTrigger = Trigger("DoorOpen") });
			fsm.AddTransition("shut", "Open", "open");

			var swimmer = new GameObject("Swimmer");
			// The swimmer is inactive, so its clip does not play and Stroke cannot post until it
			// is activated.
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
			// The proximity trigger watches the Lemmy layer mask. The Lemmy object on layer 9 sits
			// at x = 20, where nothing posts, and later moves to x = 3, where Hum posts.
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
			// Sorted, because the check is which events posted, each once, not the order in which
			// frames reached them.
			Assert.Equal(new[] { "Bite", "DoorOpen", "Hum", "Stroke" }, Posted().OrderBy(name => name));
		}

		/// <summary>
		/// The music handler gets four layer triggers, thresholds of 2 and 4 enemies, and two
		/// tracks, one available only from tier 3. On spawn it picks Calm. After the first pit stop
		/// the layers come on in order and go off in reverse around the approach. After a later pit
		/// stop they come back.
		/// </summary>
		[Fact]
		public void MusicPicksATrackAndLayersFollowTheCreaturesQuietAroundPitStops()
		{
			AudioManager();
			// ActiveEnemies is static, so it is cleared to keep enemies from earlier tests out of
			// the count.
			BaseEnemy.ActiveEnemies.Clear();
			var go = new GameObject("Music");
			go.SetActive(false);
			MusicAndSFXHandler music = go.AddComponent<MusicAndSFXHandler>();
			foreach (string name in new[] { "_mediumCreatureCountOn", "_mediumCreaturesCountOff", "_highCreatureCountOn", "_highCreatureCountOff" })
			{
				// Each trigger is named after its field without the leading underscore, so
				// _mediumCreatureCountOn posts as mediumCreatureCountOn.
				Field(music, name).SetValue(music, Trigger(name.Substring(1)));
			}
			Field(music, "_mediumCreatureCount").SetValue(music, 2);
			Field(music, "_highCreatureCount").SetValue(music, 4);
			music._musicEntries = new[] { new MusicEntry { TrackName = "Calm" }, new MusicEntry { TrackName = "Frantic", AvailableFromTier = 3 } };
			go.SetActive(true);
			var enemies = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				enemies.Add(new GameObject("Enemy"));
				// Enemies start inactive, and the test changes the count by activating and
				// deactivating them.
				enemies[i].SetActive(false);
				enemies[i].AddComponent<BaseEnemy>();
			}
			EngineLoop.Frame(0.1f);

			MessageSystem.Send(new LemmySpawned());
			// Frantic needs tier 3, so at the starting tier Calm is picked.
			Assert.Equal("Calm", ((MusicEntry)Field(music, "_currentTrack").GetValue(music)).TrackName);

			MessageSystem.Send(new ExitFirstPitStop());
			enemies.ForEach(enemy => enemy.SetActive(true));
			// For the first second after leaving the first pit stop nothing posts, even with four
			// enemies active.
			Frames(1f);
			Assert.Empty(Posted());
			Frames(1.5f);
			// The count drops to three for one frame before the approach starts. The fourth enemy
			// comes back during the approach.
			enemies[0].SetActive(false);
			EngineLoop.Frame(0.1f);
			MessageSystem.Send(new StartPitStopApproach());
			enemies[0].SetActive(true);
			Frames(3f);
			// Layers come on medium then high and go off high then medium. They do not come back
			// during the approach's 3 s, although four enemies are active again.
			Assert.Equal(new[] { "mediumCreatureCountOn", "highCreatureCountOn", "highCreatureCountOff", "mediumCreaturesCountOff" }, Posted());

			EventManager.Posted.Clear();
			MessageSystem.Send(new ExitPitStop(null));
			Frames(2.5f);
			// Leaving a later pit stop brings both layers back within 2.5 s, medium first.
			Assert.Equal(new[] { "mediumCreatureCountOn", "highCreatureCountOn" }, Posted());
		}

		/// <summary>
		/// With SoundOn saved as false, start-up announces sound 0 and music 1 and mutes the sfx
		/// group. MusicOn false is written through to the save, mutes the music group and announces
		/// music 0. UpdateVolumeSettings then re-reads the save and announces sound 1 and music 0.
		/// </summary>
		[Fact]
		public void SavedVolumesApplyAtStartAndSettingsChangeThem()
		{
			SaveGame save = SessionHandler.Instance.SaveGame;
			save.SoundOn = false;
			var heard = new List<string>();
			var listener = new GameObject("Toggles");
			MessageSystem.Register<MusicVolumeChanged>(message => heard.Add("music " + message.NewVolume), listener);
			MessageSystem.Register<SoundVolumeChanged>(message => heard.Add("sound " + message.NewVolume), listener);

			FabricAudioManager manager = AudioManager();
			Assert.Equal(new[] { "sound 0", "music 1" }, heard);
			Assert.Equal(0f, manager.sfxVolume.Volume);

			FabricAudioManager.MusicOn = false;
			Assert.False(save.MusicOn);
			Assert.Equal(0f, manager.musicVolume.Volume);
			save.SoundOn = true;
			MessageSystem.Send(new UpdateVolumeSettings());
			Assert.Equal(1f, manager.sfxVolume.Volume);
			Assert.Equal(new[] { "sound 0", "music 1", "music 0", "sound 1", "music 0" }, heard);
		}

		/// <summary>
		/// The zone's sphere trigger takes the reverb zone's minDistance of 8 as its radius. Moving
		/// the zone posts CaveOn when it comes inside and CaveOff when it goes outside, and
		/// LemmyDeath posts CaveOff without a move.
		/// </summary>
		[Fact]
		public void ReverbZoneTurnsOnAroundTheListenerAndOffAway()
		{
			AudioManager();
			var zone = new GameObject("Cave");
			zone.SetActive(false);
			zone.AddComponent<AudioReverbZone>().minDistance = 8f;
			SphereCollider trigger = zone.AddComponent<SphereCollider>();
			zone.AddComponent<AudioReverbZoneTrigger>();
			AudioReverbZoneEvents events = zone.AddComponent<AudioReverbZoneEvents>();
			events.OnEnter = Trigger("CaveOn");
			events.OnExit = Trigger("CaveOff");
			zone.transform.position = new Vector3(20f, 0f, 0f);
			zone.SetActive(true);
			EngineLoop.Frame(0.1f);
			Assert.Equal(8f, trigger.radius);
			Assert.Empty(Posted());

			// The zone sits 20, 5, 9 and 6 units from the origin against the radius of 8: outside,
			// inside, outside, inside, which gives CaveOn, CaveOff, CaveOn.
			zone.transform.position = new Vector3(5f, 0f, 0f);
			Frames(0.3f);
			zone.transform.position = new Vector3(9f, 0f, 0f);
			EngineLoop.Frame(0.1f);
			zone.transform.position = new Vector3(0f, 6f, 0f);
			EngineLoop.Frame(0.1f);
			MessageSystem.Send(new LemmyDeath());
			Assert.Equal(new[] { "CaveOn", "CaveOff", "CaveOn", "CaveOff" }, Posted());
		}
	}
}
