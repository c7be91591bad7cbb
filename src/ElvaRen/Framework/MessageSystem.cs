/*
 * Routes struct messages to subscribed callbacks. It keeps one Sender<T> per message type in a
 * list, indexed by an ID the type gets when it is first registered; slot 0 holds null, so ID 0
 * means not registered. Entity sends resolve any GameObject inside a MessageEntity hierarchy to
 * that entity root's instance ID through entityMap, so the whole hierarchy shares one address. A
 * send made while another send is being delivered is queued in QueuePool and flushed when the
 * outer send finishes. Reset empties all of this state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ElvaRen.Framework
{
    public static class MessageSystem
    {
        /// <summary>
        /// Starts at 1 because slot 0 of senders holds null.
        /// </summary>
        private static int nextID = 1;

        /// <summary>
        /// True while a top-level send is delivering; any send made during that time is queued
        /// instead of delivered directly.
        /// </summary>
        private static bool sendGuard;
        /// <summary>
        /// Stops SendQueued from starting a second drain when a queued delivery itself triggers
        /// another top-level path.
        /// </summary>
        private static bool sendQueued;
        private static readonly List<IMessageSender> senders = new List<IMessageSender>(100);
        private static readonly QueuePool queuPool = new QueuePool();
        /// <summary>
        /// Maps the instance ID of every GameObject in a registered entity hierarchy to the entity
        /// root's instance ID; the root maps to itself.
        /// </summary>
        private static readonly Dictionary<int, int> entityMap = new Dictionary<int, int>(250);

        public struct CallbackWrapper
        {
            public object Callback;
            public UnityEngine.Object Owner;

            public CallbackWrapper(object callback, UnityEngine.Object owner)
            {
                Callback = callback;
                // Without an owner, the subscription is attributed to the hidden MessageSystem
                // GameObject.
                Owner = owner ?? gameObject;
            }
        }

        public static GameObject gameObject;

		/// <summary>
		/// Static constructor adds null to sender array to prevent first sender to have id 0 which is reserved for not initiated.
		/// </summary>
        static MessageSystem()
        {
            // Stores the main thread's ID for CheckThread.
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            gameObject = new GameObject("MessageSystem GameObject");
            // The GameObject is hidden from the hierarchy and not saved, and DontDestroyOnLoad
            // keeps it across scene loads.
            gameObject.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);

            senders.Add(null);
        }
	
		/// <summary>
		/// Register a message for usage. Not thread safe. Should be called before accessing the message for the first time.
		/// </summary>
        public static void RegisterMessageType<T>() where T : struct, Message
        {
            // Assigns the next ID unconditionally. Callers in this class only reach it when the
            // type's ID is still 0.
            Sender<T>.ID = nextID;
            nextID++;

            // A type with no public instance fields carries no data. Its queued sends store only
            // the sender, while other types also push the message value into the sender's own
            // queue.
            if(typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Length == 0)
            {
                Sender<T>.SenderType = SenderType.Simple;
            } else
            {
                Sender<T>.SenderType = SenderType.Small;
            }

            IMessageSender sendScript = new Sender<T>();
            senders.Add(sendScript);
        }

        public static void Register<T>(Action<T> callback, UnityEngine.Object owner = null) where T : struct, Message
        {
            // Message types register lazily on the first subscription.
            if (Sender<T>.ID == 0)
            {
                RegisterMessageType<T>();
            }
            (senders[Sender<T>.ID] as Sender<T>).Subscribe(callback, owner);
        }

        public static void EntityRegister<T>(GameObject owner, Action<T> callback) where T : struct, Message
        {
            if (Sender<T>.ID == 0)
            {
                RegisterMessageType<T>();
            }

            int entityID;
            // An unmapped owner causes its nearest MessageEntity ancestor to be found and that
            // entity's whole hierarchy to be mapped. Any later object in it then resolves through
            // the dictionary.
            if (!entityMap.TryGetValue(owner.GetInstanceID(), out entityID))
            {
                entityID = RegisterSignalEntity(owner.transform);
            }
            (senders[Sender<T>.ID] as Sender<T>).Subscribe(entityID, owner, callback);
        }

        public static void UnRegister<T>(Action<T> callback) where T : struct, Message
        {
			// A type that was never registered has ID 0, which indexes the null slot, so the call
			// returns without effect; IsRegistered and the send methods use the same check.
			IMessageSender unregisterMessageSender = senders[Sender<T>.ID];
			if (unregisterMessageSender == null)
			{
				return;
			}
            (unregisterMessageSender as Sender<T>).Unsubscribe(callback);
        }

        /// <summary>
        /// The owner must still be present in entityMap; the dictionary indexer throws for an
        /// unknown key.
        /// </summary>
        public static void EntityUnRegister<T>(GameObject owner, Action<T> callback) where T : struct, Message
        {
            (senders[Sender<T>.ID] as Sender<T>).Unsubscribe(entityMap[owner.GetInstanceID()], callback);
        }

        public static bool IsRegistered<T>(Action<T> callback) where T : struct, Message
        {
			IMessageSender senderTest = senders[Sender<T>.ID];
			if (senderTest == null)
			{
				return false;
			}
            return (senderTest as Sender<T>).IsSubscribed(callback);
        }

        public static void Send<T>(T message, Action callBack = null) where T : struct, Message
        {
			IMessageSender iSender = senders[Sender<T>.ID];
			if (iSender == null)
			{
				// With no sender for the type, nothing is delivered but the callback still runs,
				// so callers waiting on completion are not stranded.
				if(callBack != null)
				{
					callBack();
				}
				return;
			}

			Sender<T> sender = iSender as Sender<T>;
			// Top-level path: deliver, run this send's callback, then drain every send queued
			// meanwhile, and only then drop the guard.
			if (!sendGuard)
			{
				sendGuard = true;
			    
                sender.Call(message);
                if (callBack != null)
                {
                    callBack();
                }

				SendQueued();
				
				sendGuard = false;
			} else if (Sender<T>.SenderType == SenderType.Simple)
			{
			    // Nested send of a data-less type: only the sender and callback are queued.
			    queuPool.Enqueue(sender, callBack);
			} else
			{
			    queuPool.Enqueue(sender, message, callBack);
			}
        }

        /// <summary>
        /// Sends a message that carries no data.
        /// </summary>
        public static void Send<T>() where T : struct, Message
        {
            // The message value is the type's default, which is enough for types without fields.
            Send(default(T));
        }

        public static void EntitySend<T>(GameObject target, T message, Action callBack = null) where T : struct, Message
        {
            IMessageSender iSender = senders[Sender<T>.ID];
            if (iSender == null)
            {
                if (callBack != null)
                {
                    callBack();
                }
                return;
            }

            SenderType type = Sender<T>.SenderType;
            int targetID = target.GetInstanceID();

            Sender<T> sender = iSender as Sender<T>;
            if (!sendGuard)
            {
                sendGuard = true;
                int foundEntityID;
                // A target outside any registered entity hierarchy receives nothing, but the
                // callback and the queue drain still happen.
                if(entityMap.TryGetValue(targetID, out foundEntityID))
                {
                    sender.Call(foundEntityID, message);
                }
                if (callBack != null)
                {
                    callBack();
                }

                SendQueued();
                
                sendGuard = false;
            }
            else
            {
                int foundEntityID;
                // During a nested send, an unmapped target's callback runs at once instead of
                // being queued.
                if (!entityMap.TryGetValue(targetID, out foundEntityID))
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                else if(type == SenderType.Simple)
                {
                    // The entity root ID is passed here and looked up again inside Enqueue. This
                    // gives the same value because each root maps to itself, as long as the root
                    // is still registered.
                    queuPool.Enqueue(sender, entityMap[targetID], callBack);
                } else
                {
                    queuPool.Enqueue(sender, message, entityMap[targetID], callBack);
                }
            }
        }

        private static void SendQueued()
        {
            if (!sendQueued)
            {
                sendQueued = true;
                
                // QueuePool.SendQueue recursively drains everything queued, including sends queued
                // during the drain itself.
                if(queuPool.HasQueue())
                {
                    queuPool.SendQueue();
                }

                sendQueued = false;
            }
        }
		
        public static void Reset(bool checkForListeners)
        {
            // Index 0 is the null placeholder, so the loop starts at 1.
            for (int i = 1; i < senders.Count; i++)
            {
                if (checkForListeners && senders[i].HasCallbacks())
                {
                    Debug.LogWarning("One or more of this message type have not unregistered on game shutdown: " + senders[i].GetType());
                }
                senders[i].Reset();
            }
            // Clearing removes the placeholder, so null is added back to keep ID 0 meaning
            // unregistered.
            senders.Clear();
            senders.Add(null);

            nextID = 1;
            queuPool.Reset();
            entityMap.Clear();
            sendGuard = false;
        }

        #region MessageEntity management

        /// <summary>
        /// Walks up from the given transform, checking itself first, to the nearest object with a
        /// MessageEntity. That entity's hierarchy is registered and its root ID returned.
        /// </summary>
        private static int RegisterSignalEntity(Transform transform)
        {
            MessageEntity entity;
            do
            {
                entity = transform.GetComponent<MessageEntity>();
                transform = transform.parent;
            } while (entity == null);
            RegisterSignalEntity(entity);

            return entity.gameObject.GetInstanceID();
        }

        public static void RegisterSignalEntity(MessageEntity entity)
        {
            RegisterEntityChildren(entity.transform, entity.gameObject.GetInstanceID());
        }

        private static void RegisterEntityChildren(Transform parent, int signalEntityID)
        {
            // An object in this hierarchy that is already mapped is mapped again.
            entityMap[parent.gameObject.GetInstanceID()] = signalEntityID;

            int count = parent.childCount;
            for(int i = 0; i < count; i++)
            {
                RegisterEntityChildren(parent.GetChild(i), signalEntityID);
            }
        }

        /// <summary>
        /// Removes the entity's GameObject and every descendant from entityMap, so entity sends to
        /// any of them are no longer delivered.
        /// </summary>
        public static void UnRegisterSignalEntity(MessageEntity entity)
        {
            UnRegisterEntityChildren(entity.transform);
        }

        private static void UnRegisterEntityChildren(Transform parent)
        {
            entityMap.Remove(parent.gameObject.GetInstanceID());

            int count = parent.childCount;
            for (int i = 0; i < count; i++)
            {
                UnRegisterEntityChildren(parent.GetChild(i));
            }
        }

        #endregion

        /// <summary>
        /// Holds pending nested sends in FIFO order. Record objects are recycled through a free
        /// pool, pre-filled with 200, and a new record is allocated when the pool runs dry.
        /// </summary>
        private class QueuePool
        {
            private const int queueSize = 200;

            public QueuePool()
            {
                for(int i = 0; i < queueSize; i++)
                {
                    queuePool.Enqueue(new QueuedMessage());
                }
            }

            private class QueuedMessage
            {
                public IMessageSender sender;
                public Action callback;
                /// <summary>
                /// -1 marks a global message; any other value is the entity root ID to deliver to.
                /// </summary>
                public int id = -1;
            }

            private static readonly Queue<QueuedMessage> queue = new Queue<QueuedMessage>(queueSize);
            private static readonly Queue<QueuedMessage> queuePool = new Queue<QueuedMessage>(queueSize);

            public bool HasQueue()
            {
                return queue.Count > 0;
            }

            /// <summary>
            /// Delivers the oldest record, then recursively delivers all remaining ones before
            /// running this record's callback. With A then B queued, delivery order is A, B, but
            /// callbacks run B, then A.
            /// </summary>
            public void SendQueue()
            {
                QueuedMessage sendMessage = queue.Dequeue();

                if (sendMessage.id == -1)
                {
                    // A sender with a pending payload sends its next stored value; otherwise the
                    // message is sent without one.
                    if (sendMessage.sender.HasQueue)
                    {
                        sendMessage.sender.SendNextQueued();
                    }
                    else
                    {
                        sendMessage.sender.SendMessage();
                    }
                } else
                {
                    if (sendMessage.sender.HasQueue)                    
                    {
                        sendMessage.sender.SendNextQueued(sendMessage.id);
                    }
                    else
                    {
                        sendMessage.sender.SendMessage(sendMessage.id);
                    }
                }

                if(queue.Count > 0)
                {
                    SendQueue();
                }

                if (sendMessage.callback != null)
                {
                    sendMessage.callback();
                }


                // The record is cleared before returning to the free pool so no sender or callback
                // stays referenced.
                sendMessage.sender = null;
                sendMessage.callback = null;
                sendMessage.id = -1;
                queuePool.Enqueue(sendMessage);
            }

            private static QueuedMessage TakeRecord()
            {
                return queuePool.Count > 0 ? queuePool.Dequeue() : new QueuedMessage();
            }

            public void Enqueue(IMessageSender sender, Action callBack)
            {
                QueuedMessage queueMessage = TakeRecord();
                queueMessage.sender = sender;
                queueMessage.callback = callBack;

                queue.Enqueue(queueMessage);
            }

            public void Enqueue<T>(Sender<T> sender, T message, Action callBack) where T : struct, Message
            {
                QueuedMessage queueMessage = TakeRecord();
                // The payload goes into the sender's own queue while the record only points at the
                // sender. The two queues stay aligned because both are first-in first-out.
                sender.Queue.Enqueue(message);                
                queueMessage.sender = sender;
                queueMessage.callback = callBack;

                queue.Enqueue(queueMessage);
            }

            public void Enqueue(IMessageSender sender, int id, Action callBack)
            {
                QueuedMessage queueMessage = TakeRecord();
                queueMessage.sender = sender;
                queueMessage.callback = callBack;
                queueMessage.id = entityMap[id];

                queue.Enqueue(queueMessage);
            }

            public void Enqueue<T>(Sender<T> sender, T message, int id, Action callBack) where T : struct, Message
            {
                QueuedMessage queuedMessage = TakeRecord();
                sender.Queue.Enqueue(message);                
                queuedMessage.sender = sender;
                queuedMessage.callback = callBack;
                queuedMessage.id = entityMap[id];

                queue.Enqueue(queuedMessage);
            }

            /// <summary>
            /// Pending records are returned to the free pool without being delivered and their
            /// callbacks are not run.
            /// </summary>
            public void Reset()
            {
                while (queue.Count > 0)
                {
                    queuePool.Enqueue(queue.Dequeue());
                }
            }
        }

        /// <summary>
        /// Conditional attributes remove calls to this method from builds that define neither DEBUG
        /// nor UNITY_EDITOR.
        /// </summary>
        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        private static void CheckThread(string context)
        {
            if (Thread.CurrentThread.ManagedThreadId != mainThreadId)
            {
                StackTrace stackTrace = new StackTrace();
                Log.Error("Something("+ context +") is calling the MessageSystem from another thread, this is not supported! " + stackTrace);
            }
        }
        private static int mainThreadId;

    }

    /// <summary>
    /// GameObject extensions use the entity-addressed methods, while Component extensions subscribe
    /// globally with the component as owner.
    /// </summary>
    public static class TheMessageExtensions {
        public static void Register<T>(this GameObject owner, Action<T> callback) where T : struct, Message {
            MessageSystem.EntityRegister<T>(owner, callback);
        }

        public static void UnRegister<T>(this GameObject owner, Action<T> callback) where T : struct, Message {
            MessageSystem.EntityUnRegister<T>(owner, callback);
        }

        public static void Send<T>(this GameObject target, T signal) where T : struct, Message {
            MessageSystem.EntitySend(target, signal);
        }

        /// <summary>
        /// A component's subscription to a global message; it ends when the component is destroyed.
        /// </summary>
        public static void Register<T>(this Component owner, Action<T> callback) where T : struct, Message {
            MessageSystem.Register(callback, owner);
        }

        public static void UnRegister<T>(this Component owner, Action<T> callback) where T : struct, Message {
            // Removal matches on the callback alone; the owner is not passed on.
            MessageSystem.UnRegister(callback);
        }
    }

}
