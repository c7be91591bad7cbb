// Stand-in for UnityEngine.Component and Behaviour: a component belongs to one GameObject and hands its lookups
// and messages on to it; Behaviour.enabled sends OnEnable/OnDisable through EngineLoop as the engine would.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Component also has tag and CompareTag; this stub has neither.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
		internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return owner.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value) { owner.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { owner.SendMessageUpwards(methodName, value, options); }
	}

	/// <summary>
	/// Unity's Behaviour also has isActiveAndEnabled; here only enabled exists.
	/// </summary>
	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, onEnableSent, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && owner.IsLive)
				{
					if (value)
						EngineLoop.Enable(this);
					else
						EngineLoop.Disable(this);
				}
			}
		}
	}
}
