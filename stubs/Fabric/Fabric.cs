// Stand-in for the Fabric audio middleware (Tazman-Audio). No sound is made: EventManager accepts every posted
// event and records it (EventManager.Posted, and the last value of each event parameter in Parameters), and
// hands it to the listeners registered for its name; components keep their volume, mixer presets are a set.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public enum EventAction
	{
		PlaySound,
		StopSound,
		SetVolume,
		SetParameter,
		AddPreset,
		RemovePreset,
	}

	public enum EventStatus
	{
		Failed,
	}

	public enum ValueType
	{
	}

	public struct EventInfo
	{
	}

	public class Event
	{
		public EventAction EventAction;
		public string _eventName;
		public GameObject parentGameObject;
		public string _parameter;
	}

	public interface IEventListener
	{
		EventStatus Process(Event zEvent);
		bool IsDestroyed { get; set; }
		bool IsActive(GameObject parentGameObject);
		bool GetEventListeners(string eventName, List<EventListener> listeners);
		bool GetEventListeners(int eventID, List<EventListener> listeners);
		bool GetEventInfo(GameObject parentGameObject, ref EventInfo eventInfo);
	}

	public class EventListener : MonoBehaviour
	{
		public string _eventName = "";
		public bool _overrideEventTriggerAction;
	}

	public class EventManager : MonoBehaviour
	{
		static EventManager instance;
		public static readonly List<Event> Posted = new List<Event>();
		public static readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
		readonly Dictionary<string, List<IEventListener>> listeners = new Dictionary<string, List<IEventListener>>();

		/// <summary>The live manager; one is made on its own object when none exists.</summary>
		public static EventManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("EventManager").AddComponent<EventManager>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}

		void Awake()
		{
			if (instance == null) instance = this;
		}

		public void RegisterListener(IEventListener listener, string eventName)
		{
			List<IEventListener> list;
			if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<IEventListener>();
			if (!list.Contains(listener)) list.Add(listener);
		}

		/// <summary>Records the event and passes it to its name's live listeners; accepted, so true.</summary>
		public bool PostEvent(Event zEvent, bool addToQueue)
		{
			Posted.Add(zEvent);
			List<IEventListener> list;
			if (listeners.TryGetValue(zEvent._eventName ?? "", out list))
			{
				list.RemoveAll(l => l.IsDestroyed);
				foreach (IEventListener listener in list.ToArray()) listener.Process(zEvent);
			}
			return true;
		}

		public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
		{
			Parameters[eventName + "/" + parameterName] = value;
		}
	}

	public class FabricManager : MonoBehaviour
	{
	}

	public class Component : MonoBehaviour
	{
		public float Volume { get; set; } = 1f;

		/// <summary>Nothing plays, so there is nothing to stop.</summary>
		public void Stop(bool stopInstances, bool forceStop, bool ignoreFade)
		{
		}

		public void SetVolume(float volume)
		{
			Volume = volume;
		}
	}

	public class GroupComponent : Component
	{
	}

	public class AudioComponent : Component
	{
	}

	public class SequenceComponent : Component
	{
	}

	public class DynamicMixer
	{
		public readonly HashSet<string> ActivePresets = new HashSet<string>();

		public void AddPreset(string presetName)
		{
			ActivePresets.Add(presetName);
		}

		public void RemovePreset(string presetName)
		{
			ActivePresets.Remove(presetName);
		}
	}

	public static class GetDynamicMixer
	{
		static readonly DynamicMixer mixer = new DynamicMixer();

		public static DynamicMixer Instance()
		{
			return mixer;
		}
	}
}
