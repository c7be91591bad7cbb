using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Framework
{
	/// <summary>
	/// Holds the subscribers of one message type: global ones, and per message entity ones.
	/// A subscriber whose owner has been destroyed is dropped at the next call.
	/// </summary>
	public class Sender<T> : IMessageSender where T : struct, Message
	{
		/// <summary>
		/// Slot of this type in MessageSystem's sender list; 0 until the type is registered.
		/// </summary>
		public static int ID;
		public static SenderType SenderType;

		/// <summary>
		/// Values of sends made while another send was being delivered, in order.
		/// </summary>
		public readonly Queue<T> Queue = new Queue<T>();

		private readonly List<MessageSystem.CallbackWrapper> callbacks = new List<MessageSystem.CallbackWrapper>();
		private readonly Dictionary<int, List<MessageSystem.CallbackWrapper>> entityCallbacks = new Dictionary<int, List<MessageSystem.CallbackWrapper>>();

		public bool HasQueue
		{
			get { return Queue.Count > 0; }
		}

		/// <summary>
		/// True while a subscriber with a living owner is left.
		/// </summary>
		public bool HasCallbacks()
		{
			if (callbacks.Exists(c => c.Owner != null))
			{
				return true;
			}
			foreach (var list in entityCallbacks.Values)
			{
				if (list.Exists(c => c.Owner != null))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Forgets every subscriber and queued value, and the type's ID, so the type registers
		/// afresh after MessageSystem.Reset.
		/// </summary>
		public void Reset()
		{
			callbacks.Clear();
			entityCallbacks.Clear();
			Queue.Clear();
			ID = 0;
		}

		public void Subscribe(Action<T> callback, UnityEngine.Object owner)
		{
			callbacks.Add(new MessageSystem.CallbackWrapper(callback, owner));
		}

		public void Subscribe(int entityId, GameObject owner, Action<T> callback)
		{
			List<MessageSystem.CallbackWrapper> list;
			if (!entityCallbacks.TryGetValue(entityId, out list))
			{
				list = new List<MessageSystem.CallbackWrapper>();
				entityCallbacks.Add(entityId, list);
			}
			list.Add(new MessageSystem.CallbackWrapper(callback, owner));
		}

		public void Unsubscribe(Action<T> callback)
		{
			Remove(callbacks, callback);
		}

		public void Unsubscribe(int entityId, Action<T> callback)
		{
			List<MessageSystem.CallbackWrapper> list;
			if (entityCallbacks.TryGetValue(entityId, out list))
			{
				Remove(list, callback);
			}
		}

		public bool IsSubscribed(Action<T> callback)
		{
			return callbacks.Exists(c => callback.Equals(c.Callback));
		}

		public void Call(T message)
		{
			Call(callbacks, message);
		}

		public void Call(int entityId, T message)
		{
			List<MessageSystem.CallbackWrapper> list;
			if (entityCallbacks.TryGetValue(entityId, out list))
			{
				Call(list, message);
			}
		}

		public void SendNextQueued()
		{
			Call(Queue.Dequeue());
		}

		public void SendNextQueued(int entityId)
		{
			Call(entityId, Queue.Dequeue());
		}

		public void SendMessage()
		{
			Call(default(T));
		}

		public void SendMessage(int entityId)
		{
			Call(entityId, default(T));
		}

		private static void Remove(List<MessageSystem.CallbackWrapper> list, Action<T> callback)
		{
			int index = list.FindIndex(c => callback.Equals(c.Callback));
			if (index >= 0)
			{
				list.RemoveAt(index);
			}
		}

		/// <summary>
		/// Calls the subscribers present when the call starts, so a callback may subscribe or
		/// unsubscribe. A throwing callback is logged and the others still run.
		/// </summary>
		private static void Call(List<MessageSystem.CallbackWrapper> list, T message)
		{
			list.RemoveAll(c => c.Owner == null);
			var current = list.ToArray();
			for (int i = 0; i < current.Length; i++)
			{
				if (current[i].Owner == null)
				{
					continue;
				}
				try
				{
					((Action<T>)current[i].Callback)(message);
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
			}
		}
	}
}
