// Stand-in for PlayMaker's state machine core (Hutong Games). An Fsm holds named states, each a list of
// actions, and transitions (state + event name -> state; global ones from any state). Entering a state runs
// its actions' OnEnter, each frame runs OnUpdate/OnLateUpdate on the unfinished ones, and when every action
// has called Finish the FINISHED event fires. An event sent while an action runs takes effect when that
// action returns. The game's FSM graphs are assets that don't exist; a test builds the states it needs. Owner
// and event targets hold no settings of their own (the game sets none): they mean the FSM's own object and
// the FSM itself.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

		public string Name { get; set; }

		public FsmEvent(string name)
		{
			Name = name;
		}

		public static FsmEvent Finished
		{
			get { return GetFsmEvent("FINISHED"); }
		}

		public static FsmEvent GetFsmEvent(string name)
		{
			FsmEvent fsmEvent;
			if (!events.TryGetValue(name, out fsmEvent)) events[name] = fsmEvent = new FsmEvent(name);
			return fsmEvent;
		}
	}

	public class FsmEventData
	{
		public GameObject GameObjectData;
	}

	public class FsmOwnerDefault
	{
	}

	public class FsmEventTarget
	{
	}

	public class FsmState
	{
		public string Name { get; private set; }
		public FsmStateAction[] Actions { get; private set; }
		internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

		public FsmState(string name, FsmStateAction[] actions)
		{
			Name = name;
			Actions = actions;
		}
	}

	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; }
		public FsmState State { get; set; }
		public bool Finished { get; set; }

		public virtual void Reset()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnLateUpdate()
		{
		}

		public void Finish()
		{
			Finished = true;
		}

		/// <summary>A copy of the action for a copied FSM; a field bound to one of the FSM's variables is bound to the copy's.</summary>
		internal FsmStateAction Copy(Dictionary<NamedVariable, NamedVariable> map)
		{
			FsmStateAction copy = (FsmStateAction)MemberwiseClone();
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				NamedVariable variable = field.GetValue(this) as NamedVariable;
				NamedVariable bound;
				if (variable != null) field.SetValue(copy, map.TryGetValue(variable, out bound) ? bound : variable.Copy());
			}
			return copy;
		}

		public void LogError(string text)
		{
			Debug.LogError((Fsm != null ? Fsm.Name + " : " : "") + (State != null ? State.Name + " : " : "") + GetType().Name + " : " + text);
		}
	}

	public class Fsm
	{
		public static FsmEventData EventData = new FsmEventData();

		readonly List<FsmState> states = new List<FsmState>();
		readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
		FsmState pending;
		int actionsRunning;
		bool switching;

		public string Name { get; set; } = "FSM";
		public PlayMakerFSM Owner { get; set; }
		public FsmVariables Variables { get; } = new FsmVariables();
		public FsmState ActiveState { get; private set; }

		public GameObject GameObject
		{
			get { return Owner != null ? Owner.gameObject : null; }
		}

		/// <summary>
		/// Adds a state (the first added is the start state). Its actions' unset public FSM variable, owner and
		/// event-target fields get fresh empty ones, as PlayMaker's loader gives them.
		/// </summary>
		public FsmState AddState(string name, params FsmStateAction[] actions)
		{
			FsmState state = new FsmState(name, actions);
			foreach (FsmStateAction action in actions)
			{
				action.Fsm = this;
				action.State = state;
				foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					Type type = field.FieldType;
					if (field.GetValue(action) == null && !type.IsAbstract && (typeof(NamedVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault) || type == typeof(FsmEventTarget)))
					{
						field.SetValue(action, Activator.CreateInstance(type));
					}
				}
			}
			states.Add(state);
			return state;
		}

		/// <summary>The event moves the machine from state `from` to state `to`; a null `from` means from any state.</summary>
		public void AddTransition(string from, string eventName, string to)
		{
			(from == null ? globalTransitions : states.Find(s => s.Name == from).Transitions)[eventName] = to;
		}

		/// <summary>A fresh machine with copies of this one's variables, states, actions and transitions, as an instantiated FSM gets.</summary>
		internal Fsm Copy()
		{
			Fsm copy = new Fsm { Name = Name };
			Dictionary<NamedVariable, NamedVariable> map = Variables.CopyTo(copy.Variables);
			foreach (FsmState state in states)
			{
				FsmState stateCopy = copy.AddState(state.Name, Array.ConvertAll(state.Actions, a => a.Copy(map)));
				foreach (KeyValuePair<string, string> transition in state.Transitions) stateCopy.Transitions[transition.Key] = transition.Value;
			}
			foreach (KeyValuePair<string, string> transition in globalTransitions) copy.globalTransitions[transition.Key] = transition.Value;
			return copy;
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			return ownerDefault != null ? GameObject : null;
		}

		public void Event(string eventName)
		{
			Event(FsmEvent.GetFsmEvent(eventName));
		}

		/// <summary>Follows the active state's (or a global) transition for the event; an unset event does nothing.</summary>
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent == null || ActiveState == null) return;
			string to;
			if (!globalTransitions.TryGetValue(fsmEvent.Name, out to) && !ActiveState.Transitions.TryGetValue(fsmEvent.Name, out to)) return;
			pending = states.Find(s => s.Name == to);
			SwitchStates();
		}

		public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
		{
			Event(fsmEvent);
		}

		/// <summary>Enters the start state.</summary>
		public void Start()
		{
			if (ActiveState != null || states.Count == 0) return;
			pending = states[0];
			SwitchStates();
		}

		public void Update()
		{
			RunActive(a => a.OnUpdate());
		}

		public void LateUpdate()
		{
			RunActive(a => a.OnLateUpdate());
		}

		void RunActive(Action<FsmStateAction> call)
		{
			if (ActiveState == null) return;
			Run(call);
			if (pending == null) CheckFinished();
			SwitchStates();
		}

		/// <summary>Calls the active state's unfinished actions in order until an event is pending.</summary>
		void Run(Action<FsmStateAction> call)
		{
			actionsRunning++;
			try
			{
				foreach (FsmStateAction action in ActiveState.Actions)
				{
					if (action.Finished) continue;
					call(action);
					if (pending != null) break;
				}
			}
			finally
			{
				actionsRunning--;
			}
		}

		void CheckFinished()
		{
			foreach (FsmStateAction action in ActiveState.Actions)
			{
				if (!action.Finished) return;
			}
			string to;
			if (ActiveState.Transitions.TryGetValue(FsmEvent.Finished.Name, out to)) pending = states.Find(s => s.Name == to);
		}

		/// <summary>Makes the pending state active (exit the old, enter the new) until none is pending; 1000 switches at most, as PlayMaker stops a loop.</summary>
		void SwitchStates()
		{
			if (actionsRunning > 0 || switching) return;
			switching = true;
			try
			{
				for (int guard = 0; pending != null && guard < 1000; guard++)
				{
					FsmState next = pending;
					pending = null;
					ActiveState = next;
					foreach (FsmStateAction action in next.Actions) action.Finished = false;
					Run(a => a.OnEnter());
					if (pending == null) CheckFinished();
				}
			}
			finally
			{
				switching = false;
			}
		}
	}
}
