/*
 * Checks how MessageSystem delivers messages. Sends made inside a callback wait until that
 * callback returns and then go out in order, even when more are waiting than the queue pools. A
 * destroyed owner hears nothing. A send on a MessageEntity reaches only the objects under it.
 * After Reset, earlier registrations are gone. The constructor resets the engine loop and the
 * message system, so no test sees another's listeners.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MessageSystemTests
	{
		/// <summary>
		/// Carries a number so that callbacks can tell the outer send apart from the sends made
		/// inside it.
		/// </summary>
		struct Ping : Message
		{
			public readonly int Value;

			public Ping(int value)
			{
				Value = value;
			}
		}

		struct Tick : Message
		{
		}

		class TickCounter : MonoBehaviour
		{
			public int Count;

			void Awake()
			{
				// Registers through the component itself, which the destroyed-owner test relies on
				// to tie this callback to the object's life.
				this.Register<Tick>(OnTick);
			}

			void OnTick(Tick message)
			{
				Count++;
			}
		}

		/// <summary>
		/// xUnit makes a new instance for each test, so this reset runs before every test.
		/// </summary>
		public MessageSystemTests()
		{
			EngineLoop.Reset();
			MessageSystem.Reset(false);
		}

		[Fact]
		public void SendsMadeInsideACallbackAreDeliveredAfterItInOrder()
		{
			var log = new List<string>();
			var owner = new GameObject("Listener");
			MessageSystem.Register<Ping>(message =>
			{
				log.Add("ping" + message.Value);
				if (message.Value == 1)
				{
					MessageSystem.Send(new Ping(2));
					MessageSystem.Send<Tick>();
					log.Add("sent");
				}
			}, owner);
			MessageSystem.Register<Tick>(message => log.Add("tick"), owner);

			MessageSystem.Send(new Ping(1));

			// Traced: Ping(1) logs "ping1" and queues Ping(2) and Tick. It then logs "sent" before
			// either queued message is handled, and the queued ones follow in the order they were
			// sent.
			Assert.Equal(new[] { "ping1", "sent", "ping2", "tick" }, log);

			// More sends than the queue's 200 pooled records wait at once.
			log.Clear();
			MessageSystem.Register<Ping>(message =>
			{
				// Both Ping listeners hear Ping(3). The first logs "ping3", and only the second
				// sends Ticks, 250 of them, each logged once: 1 + 250 = 251.
				for (int i = 0; i < 250 && message.Value == 3; i++)
				{
					MessageSystem.Send<Tick>();
				}
			}, owner);
			MessageSystem.Send(new Ping(3));
			Assert.Equal(251, log.Count);
		}

		[Fact]
		public void ADestroyedOwnerReceivesNothing()
		{
			var listener = new GameObject("Listener").AddComponent<TickCounter>();
			MessageSystem.Send<Tick>();
			Assert.Equal(1, listener.Count);

			Object.Destroy(listener.gameObject);
			// Destroy takes effect at the end of a frame, so a frame runs before the next send.
			EngineLoop.Frame(0.1f);
			MessageSystem.Send<Tick>();

			Assert.Equal(1, listener.Count);
		}

		[Fact]
		public void AnEntitySendReachesOnlyThatEntity()
		{
			var received = new List<string>();
			foreach (var name in new[] { "A", "B" })
			{
				var entity = new GameObject(name);
				entity.AddComponent<MessageEntity>();
				var child = new GameObject(name + " child");
				child.transform.SetParent(entity.transform);
				// Each loop pass has its own name variable, so each child's callback reports its
				// own entity.
				child.Register<Ping>(message => received.Add(name + message.Value));
			}

			GameObject.Find("A").Send(new Ping(7));

			// B's child also listens for Ping but hears nothing from A's send.
			Assert.Equal(new[] { "A7" }, received);

			// A child added later to a mapped entity hears it too.
			var late = new GameObject("A late");
			late.transform.SetParent(GameObject.Find("A").transform);
			late.Register<Ping>(message => received.Add("late" + message.Value));
			GameObject.Find("A").Send(new Ping(8));
			// The late child registered after A's first child, and its entry comes second.
			Assert.Equal(new[] { "A7", "A8", "late8" }, received);
		}

		[Fact]
		public void TypesRegisterAfreshAfterReset()
		{
			var owner = new GameObject("Listener");
			MessageSystem.Register<Ping>(message => { }, owner);
			MessageSystem.Register<Tick>(message => { }, owner);
			// Reset drops both earlier callbacks, so the Ping sent below has no listener and only
			// the new Tick callback counts.
			MessageSystem.Reset(false);

			int ticks = 0;
			MessageSystem.Register<Tick>(message => ticks++, owner);
			MessageSystem.Send(new Ping(1));
			MessageSystem.Send<Tick>();

			Assert.Equal(1, ticks);
		}
	}
}
