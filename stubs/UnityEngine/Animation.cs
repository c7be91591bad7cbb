// Stand-in for the engine's legacy animation: nothing is skinned or moved. Animation keeps its clips and a state
// per clip; playing states advance with the frame (by speed), stop at the clip's end unless looping, and fire the
// clip's AnimationEvents as messages to the GameObject when their time is passed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return time / length; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> stateList = new List<AnimationState>();
		[SerializeField] AnimationClip[] m_Animations;

		/// <summary>The clips set on the component (m_Animations) become its states on first use.</summary>
		List<AnimationState> states
		{
			get
			{
				AnimationClip[] clips = m_Animations;
				m_Animations = null;
				foreach (AnimationClip c in clips ?? new AnimationClip[0])
					AddClip(c, c.name);
				return stateList;
			}
		}

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName });
		}

		public AnimationClip GetClip(string name) { return this[name]?.clip; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null && clip != null && clip.name == animation)
			{
				AddClip(clip, animation);
				state = this[animation];
			}
			if (state == null)
				return false;
			foreach (AnimationState s in states)
				s.enabled = s == state;
			state.weight = 1f;
			if (!state.enabled || state.time >= state.length)
				state.time = 0f;
			state.enabled = true;
			return true;
		}

		/// <summary>
		/// fadeLength is ignored and the clip switches at once; Unity blends the weights over
		/// fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		/// <summary>
		/// Unity queues a copy of the state to start when the current clips end; here the clip
		/// starts only if nothing plays, else nothing is queued.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			if (!isPlaying)
				Play(animation);
			return this[animation];
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		/// <summary>
		/// Empty here; Unity applies the current states' poses to the object at once.
		/// </summary>
		public void Sample() { }

		void Start()
		{
			if (playAutomatically)
				Play();
		}

		void Update()
		{
			foreach (AnimationState s in states.ToArray())
				if (s.enabled)
				{
					float from = s.time;
					s.time += Time.deltaTime * s.speed;
					foreach (AnimationEvent e in s.clip.events)
						if (e.time >= from && e.time < s.time)
							gameObject.SendMessage(e.functionName, e, e.messageOptions);
					if (s.time >= s.length && s.wrapMode == WrapMode.Loop)
						s.time %= s.length;
					else if (s.time >= s.length)
						s.enabled = false;
				}
		}
	}
}
