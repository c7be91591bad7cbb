/*
 * Runs the online features against services that answer with no account and no network. It checks
 * the guest login and failed connections, the cloud load and overwrite choice, the data syncers,
 * the leaderboard, the server time and the friend actions. Build and Fill make components the way
 * a loaded scene would. They leave the object inactive until every field is set, and only then
 * wake it. Set and Get reach private fields by reflection, and SetTiers swaps in the tier data the
 * game reads. The constructor resets the test world before each test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Framework.PlayMaker.Actions;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Shared;
using ElvaRen.Tentacles2Touch;
using HutongGames.PlayMaker;
using Lift.Infrastructure;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	/// <summary>
	/// The online features on the service stand-ins, which answer as a device with no account and no network.
	/// </summary>
	public class OnlineTests
	{
		public OnlineTests()
		{
			TestWorld.Reset();
		}

		/// <summary>
		/// Each step advances the loop by 0.1 s, giving work that answers a frame or more later
		/// time to finish.
		/// </summary>
		static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.Frame(0.1f);
			}
		}

		/// <summary>
		/// A component as its scene holds it (see Fill), set up and then woken.
		/// </summary>
		static T Build<T>(Action<T> setup = null, Transform parent = null) where T : MonoBehaviour
		{
			GameObject go = new GameObject(typeof(T).Name);
			// Components on an inactive object are not woken, so Awake waits until Fill and setup
			// have run and the object is turned on below.
			go.SetActive(false);
			go.transform.parent = parent;
			T component = go.AddComponent<T>();
			Fill(component);
			if (setup != null)
			{
				setup(component);
			}
			go.SetActive(true);
			return component;
		}

		/// <summary>
		/// As a scene holds it: with references, each empty object field the component keeps is a fresh
		/// child or asset.
		/// </summary>
		static void Fill(MonoBehaviour component, bool references = true)
		{
			// Walks from the concrete type up to, but not including, MonoBehaviour. It uses
			// DeclaredOnly at each level so that every field, private base fields included, is
			// visited exactly once.
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type t = field.FieldType;
					// Only fields Unity would serialize are filled, meaning public ones or ones
					// marked SerializeField, and only while they are still null. A value set
					// earlier is kept.
					if (field.GetValue(component) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
					{
						continue;
					}
					object value = null;
					if (references && !t.IsAbstract && typeof(ScriptableObject).IsAssignableFrom(t))
					{
						value = ScriptableObject.CreateInstance(t);
					}
					else if (references && !t.IsAbstract && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
					{
						GameObject child = new GameObject(field.Name);
						child.transform.parent = component.transform;
						// A Transform is taken from the child rather than added, since every
						// GameObject already has one. The nested fill runs without references, so
						// the chain of children stops one level down.
						value = t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : (object)child.AddComponent(t);
						if (value is MonoBehaviour behaviour)
						{
							Fill(behaviour, false);
						}
					}
					field.SetValue(component, value);
				}
			}
		}

		static void Set(object target, string field, object value)
		{
			// Only non-public instance fields are looked up. A name that is not found makes
			// GetField return null, and the call throws.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// Tier 0 ends at 100 eyes, tier 1 at 1000; the endless tier too.
		/// </summary>
		static void SetTiers()
		{
			TweakableData tweakables = ScriptableObject.CreateInstance<TweakableData>();
			tweakables.SprintTiers = new[]
			{
				new SprintTier { RequiredEyesToComplete = 100, tierName = new LocalizedString() },
				new SprintTier { RequiredEyesToComplete = 1000, tierName = new LocalizedString() }
			};
			tweakables.EndlessTier = new SprintTier { RequiredEyesToComplete = 1000, tierName = new LocalizedString() };
			// Writes the private static _instance field, so code that reads TweakableData through
			// it gets these tiers.
			typeof(TweakableData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, tweakables);
		}

		[Fact]
		public void StartUpLoginGoesOnOfflineAsTheGuest()
		{
			// Nullable, so an assertion fails if a message never came, instead of passing on a
			// default false.
			bool? firstLogin = null, cloudLoaded = null;
			MessageSystem.Register<IdentityInitDone>(message => firstLogin = message.FirstTimeLogin);
			MessageSystem.Register<CloudLoadDone>(message => cloudLoaded = message.HasNewData);
			MonoSingleton<SessionHandler>.Create();
			IdentityHandler identity = MonoSingleton<IdentityHandler>.Instance;

			// Asserted right after Create, before any frame, so the identity init must arrive at
			// once; the cloud load answers only after two frames.
			Assert.False(firstLogin);
			Assert.Same(IdentityHandler.Guest, identity.Me);
			Assert.False(identity.IsConnected);
			Assert.False(identity.IsConnectedBrainCloud);
			Frames(2);
			Assert.False(cloudLoaded);
		}

		[Fact]
		public void FailedLoginFromTheConnectionWidgetShowsOfflineAndLogOffLeavesAGuest()
		{
			MonoSingleton<SessionHandler>.Create();
			IdentityHandler identity = MonoSingleton<IdentityHandler>.Instance;
			// The last cloud save went through, so the status widget starts online.
			MessageSystem.Send(new CloudSaveResult(true));
			OnlineStatusWidget status = Build<OnlineStatusWidget>();
			UIButton facebook = new GameObject("Facebook").AddComponent<UIButton>();
			ConnectionWidget widget = Build<ConnectionWidget>(w => w.Buttons_ConnectToFacebook = new[] { facebook });
			List<ConnectionFailed> failed = new List<ConnectionFailed>();
			MessageSystem.Register<ConnectionFailed>(failed.Add);

			// Clicks the Facebook button the way the UI does, then asks for Google Play Games by
			// message. Both fail, in that order, with the plain Failed reason.
			facebook.gameObject.SendMessage("OnClick");
			MessageSystem.Send(new Connect(SocialAccount.GooglePlayGames));
			Assert.Equal(new[] { SocialAccount.Facebook, SocialAccount.GooglePlayGames }, failed.ConvertAll(message => message.Network));
			Assert.All(failed, message => Assert.Equal(ConnectionFailed.FailedReason.Failed, message.Reason));
			Assert.Same(IdentityHandler.Guest, identity.Me);
			Assert.True(widget.NotConnectedGO.activeSelf);
			Assert.False(widget.ConnectedFacebookGO.activeSelf);
			Assert.True(status._offlineObject.activeSelf);
			Assert.False(status._onlineObject.activeSelf);

			bool disconnected = false;
			MessageSystem.Register<Disconnected>(message => disconnected = true);
			// Puts a signed-in person in place so that LogOff has someone to remove. It sends
			// Disconnected and leaves the guest.
			identity.Me = new Person("facebook-1", "Ann", SocialAccount.Facebook);
			MessageSystem.Send(new LogOff(SocialAccount.Facebook));
			Assert.True(disconnected);
			Assert.Same(IdentityHandler.Guest, identity.Me);
		}

		[Fact]
		public void FailedCloudLoadKeepsTheLocalSaveAndTheOverwriteAnswerIsApplied()
		{
			// The local save is written before the session reads it: highscore 42 and 7 eyes in
			// the current run.
			new SaveLoadObject(true).WriteJsonObject(SaveGameHelper.SAVESLOT, 1, new SaveGame { Highscore = 42, CurrentRunEyes = 7 });
			SetTiers();
			List<bool> cloudLoads = new List<bool>();
			MessageSystem.Register<CloudLoadDone>(message => cloudLoads.Add(message.HasNewData));
			SessionHandler session = MonoSingleton<SessionHandler>.Instance;
			MonoSingleton<IdentityHandler>.Create();
			Frames(2);
			// The failed cloud load reports no new data, and the local values stay.
			Assert.Equal(new[] { false }, cloudLoads);
			Assert.Equal(42, session.SaveGame.Highscore);
			Assert.Equal(7, session.SaveGame.CurrentRunEyes);

			// The game's server asks this after a sign-in to an account that holds another save; its
			// stand-in signs nobody in.
			ShowChoiceDialouge ask = default(ShowChoiceDialouge);
			// Each dialog message overwrites ask, so each callback below belongs to the dialog
			// just sent.
			MessageSystem.Register<ShowChoiceDialouge>(message => ask = message);
			Build<FacebookLoginController>();
			MessageSystem.Send(new AskOverwriteSaveGame(IdentityHandler.Guest));
			// Choice A starts no new load: the count stays at one.
			ask.ChoiceACallback();
			Frames(2);
			Assert.Single(cloudLoads);

			MessageSystem.Send(new AskOverwriteSaveGame(IdentityHandler.Guest));
			ask.ChoiceBCallback();
			Frames(2);
			// Choice B brings a second load with no new data. The highscore stays at 42, and the
			// current run's eyes are set to -1.
			Assert.Equal(new[] { false, false }, cloudLoads);
			Assert.Equal(42, session.SaveGame.Highscore);
			Assert.Equal(-1, session.SaveGame.CurrentRunEyes);
		}

		[Fact]
		public void DataSyncersLoadTheirLocalDataAndSendSyncAllDone()
		{
			List<string> synced = new List<string>();
			bool allDone = false;
			MessageSystem.Register<DataSyncMessages.SyncDone>(message => synced.Add(message.Syncer.name + (message.OfflineSync ? " offline" : "")));
			MessageSystem.Register<DataSyncMessages.SyncAllDone>(message => allDone = true);

			// Only the syncer named Miscellaneous reports, and it reports offline. SyncAllDone
			// waits until both the session and the identity exist.
			DataSyncer.LoadAllSyncers();
			Assert.Equal(new[] { "Miscellaneous offline" }, synced);
			Assert.False(allDone);
			MonoSingleton<SessionHandler>.Create();
			MonoSingleton<IdentityHandler>.Create();
			Assert.True(allDone);
		}

		[Fact]
		public void LeaderboardWithNoRowsShowsThePlayersRowInTheTierOfTheLocalHighscore()
		{
			SetTiers();
			// 150 is past tier 0's 100 and under tier 1's 1000, so the player's row belongs in
			// tier 1.
			MonoSingleton<SessionHandler>.Instance.SaveGame.Highscore = 150;
			MonoSingleton<IdentityHandler>.Create();
			GameObject row = new GameObject("BrainLeaderboardEntry");
			// The row template stays inactive so its own components are not woken. Its
			// FacebookImageController is the child that Fill just made for the entry.
			row.SetActive(false);
			Fill(row.AddComponent<BrainLeaderboardEntry>());
			Fill(row.GetComponentsInChildren<FacebookImageController>(true)[0]);
			// Kept as a value so the same pool setup can be built again at the end.
			Action<StaticPooler> rows = pool =>
			{
				Set(pool, "_prefabToPool", row);
				Set(pool, "_key", "BrainLeaderboardEntry");
			};
			StaticPooler pooler = Build(rows);
			BrainTier[] tiers = new BrainTier[2];
			BrainLeaderboardController controller = Build<BrainLeaderboardController>(c =>
			{
				// Inside setup, the fields Fill made already exist, so the tiers can be put under
				// the campaign and endless roots before the controller wakes. Index -1 goes under
				// the endless root.
				c.LeaderBrainScroller.AddComponent<UIDragScrollView>();
				tiers[0] = Build<BrainTier>(tier => Set(tier, "_tierIndex", 0), c.brainTiersRootCampaign);
				tiers[1] = Build<BrainTier>(tier => Set(tier, "_tierIndex", 1), c.brainTiersRootCampaign);
				Build<BrainTier>(tier => Set(tier, "_tierIndex", -1), c.brainTiersRootEndless);
			});
			Frames(1);
			// The panel shows the player's row on its first opening too.
			Assert.Equal("Guest", Assert.Single(controller.GetComponentsInChildren<BrainLeaderboardEntry>()).Name);

			// The panel opens.
			controller.gameObject.SetActive(false);
			// Turning the panel off and on again runs its opening path. Tier 0 stays empty, and
			// tier 1 gets the guest's row with score 150.
			controller.gameObject.SetActive(true);
			Assert.Empty(tiers[0].GetComponentsInChildren<BrainLeaderboardEntry>());
			BrainLeaderboardEntry entry = Assert.Single(tiers[1].GetComponentsInChildren<BrainLeaderboardEntry>());
			Assert.Equal("Guest", entry.Name);
			Assert.Equal(150, entry.Score);
			Assert.True(controller.LeaderboardCampaign.activeSelf);
			Assert.False(controller.LoadingDisplay.activeSelf);

			// The panel's scene is left and entered again: its row pool is made anew.
			UnityEngine.Object.Destroy(pooler.gameObject);
			// The frame lets the destroy finish. After that, a pool built with the same key is the
			// one GetPool returns.
			Frames(1);
			Assert.Same(Build(rows), StaticPooler.GetPool("BrainLeaderboardEntry"));
		}

		[Fact]
		public void ServerTimeFallsBackToTheDeviceClockAndTheEggTimerWaitsForTheServer()
		{
			ServerTime time = MonoSingleton<ServerTime>.Instance;
			Frames(1);
			Assert.False(time.HasServerTime);
			// With no server time, the device clock is used, so a point one hour ahead is about 60
			// minutes away.
			Assert.InRange(time.TimeUntil(DateTime.Now.AddHours(1)).TotalMinutes, 59.9, 60.1);

			ItemTypeEgg egg = ScriptableObject.CreateInstance<ItemTypeEgg>();
			egg.BrainCloudKey = "Egg_1";
			egg.DaysToHatch = 1;
			// The egg was set two days ago and hatches in one, so it is due. The timer shows zero,
			// yet no hatch message comes.
			MonoSingleton<SessionHandler>.Instance.SaveGame.SetSaveGameEggTime(egg, DateTime.UtcNow.AddDays(-2));
			bool hatched = false;
			MessageSystem.Register<ShowEggHatchHammerBonus>(message => hatched = true);
			MonoSingleton<Core>.Create();
			MessageSystem.Send(new EnterPitStop(null));
			EggTimerWidget widget = Build<EggTimerWidget>(w => w.egg = egg);
			Frames(1);
			Assert.Equal("00:00:00", widget.TimerLabel.text);
			Assert.False(hatched);
		}

		[Fact]
		public void WithNoFriendsTheFriendActionsTakeTheirNoFriendPathAndPicturesFallBackToTheDefault()
		{
			MonoSingleton<SessionHandler>.Create();
			MonoSingleton<IdentityHandler>.Create();
			Texture fallback = new Texture2D(1, 1);
			FacebookImageController picture = Build<FacebookImageController>(p => Set(p, "defaultTexture", fallback));
			PlayMakerFSM fsm = new GameObject("Friends").AddComponent<PlayMakerFSM>();
			// The chain runs: with no friends, it moves to the egg match; with no match, it moves
			// to the picture. The picture action then falls back to the default texture within one
			// frame.
			fsm.AddState("friendWithEgg", new RequestRandomFriendWithEgg { NoFriends = new FsmEvent("NoFriends") });
			fsm.AddState("matchingEgg", new GetAFriendHasMatchingEgg { FalseEvent = new FsmEvent("NoMatch") });
			fsm.AddState("picture", new LoadFacebookImageAction { FriendID = "friend-1", ImageController = new FsmGameObject { Value = picture.gameObject } });
			fsm.AddTransition("friendWithEgg", "NoFriends", "matchingEgg");
			fsm.AddTransition("matchingEgg", "NoMatch", "picture");
			Frames(1);
			Assert.Same(fallback, Get<UITexture>(picture, "uiTexture").mainTexture);

			MyImageController myPicture = Build<MyImageController>(p => Set(p, "defaultTexture", fallback));
			Assert.Same(fallback, Get<UITexture>(myPicture, "uiTexture").mainTexture);
			TombstoneWidget tombstone = Build<TombstoneWidget>();
			tombstone.UpdateWidget(new Tombstone { PersonId = "friend-1" });
			// The tombstone of a friend who cannot be found shows the guest name in capitals.
			Assert.Equal("GUEST", tombstone.nameLabel.text);
		}
	}
}
