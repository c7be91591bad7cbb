// Stand-in for the engine's yield instructions: plain markers and conditions that EngineLoop's coroutine stepping
// reads (WaitForSeconds counts scaled time, WaitForSecondsRealtime real time, AsyncOperation a scene load).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	/// <summary>
	/// Unity's AsyncOperation also has allowSceneActivation, which holds a scene load at progress
	/// 0.9; this stub has no such property.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal int framesLeft = 2;
		internal System.Action complete;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
	}
}
