// Stand-in for PlayMaker's FSM component and globals (Hutong Games, global namespace). PlayMakerFSM is a
// MonoBehaviour that runs one Fsm: Start enters the start state, Update and LateUpdate run the active state's
// actions, SendEvent/BroadcastEvent move it through its transitions. A test builds states with AddState and
// AddTransition; an instantiated copy gets its own copy of the machine. PlayMakerGlobals holds the global
// variables.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	static readonly List<PlayMakerFSM> fsmList = new List<PlayMakerFSM>();
	Fsm fsm = new Fsm();

	public FsmVariables FsmVariables
	{
		get { return fsm.Variables; }
	}

	public FsmState AddState(string name, params FsmStateAction[] actions)
	{
		return fsm.AddState(name, actions);
	}

	public void AddTransition(string from, string eventName, string to)
	{
		fsm.AddTransition(from, eventName, to);
	}

	/// <summary>An instantiated copy arrives holding its original's machine and gets its own copy of it.</summary>
	void Awake()
	{
		if (fsm.Owner != null && fsm.Owner != this) fsm = fsm.Copy();
		fsm.Owner = this;
		fsmList.Add(this);
	}

	void Start()
	{
		fsm.Start();
	}

	void Update()
	{
		fsm.Update();
	}

	void LateUpdate()
	{
		fsm.LateUpdate();
	}

	void OnDestroy()
	{
		fsmList.Remove(this);
	}

	public void SendEvent(string eventName)
	{
		fsm.Event(eventName);
	}

	/// <summary>Sends the event to every enabled FSM on an active object.</summary>
	public static void BroadcastEvent(string eventName)
	{
		foreach (PlayMakerFSM target in fsmList.ToArray())
		{
			if (target != null && target.enabled && target.gameObject.activeInHierarchy) target.fsm.Event(eventName);
		}
	}
}

public class PlayMakerGlobals : ScriptableObject
{
	static PlayMakerGlobals instance;

	public static PlayMakerGlobals Instance
	{
		get
		{
			if (instance == null) instance = CreateInstance<PlayMakerGlobals>();
			return instance;
		}
	}

	public FsmVariables Variables { get; } = new FsmVariables();
}
