// An editor tool: Watch's own calls to Sync are kept as in the editor; callers elsewhere keep their build's symbols.
#define UNITY_EDITOR
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class DebugWatcher : MonoBehaviour
{
	/// <summary>
	/// Static, so watched values outlive any one watcher component. Entries are sorted by name with
	/// the default string comparer, and each name holds only its latest entry.
	/// </summary>
	private static SortedDictionary<string, DebugWatcher.DebugVariable> dictionary = new SortedDictionary<string, DebugWatcher.DebugVariable>();

	public DebugWatcher.DebugCategory category;

	/// <summary>
	/// Set by Awake; if several watchers exist, the last one to wake receives every Sync.
	/// </summary>
	private static DebugWatcher _instance;

	public DebugWatcher()
	{
	}

	[Conditional("UNITY_EDITOR")]
	private void Awake()
	{
		DebugWatcher._instance = this;
	}

	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool condition, string info)
	{
		if (!condition)
		{
			UnityEngine.Debug.LogError(info);
		}
	}

	/// <summary>
	/// Each Watch hands the value's text to the watcher's Sync, which keeps the latest per name.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, float v)
	{
		// A Unity object tests false when it is null or destroyed, so values watched before any
		// watcher wakes, or after it is destroyed, are silently dropped.
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString());
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, float v, DebugWatcher.DebugCategory cat)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString(), cat);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, bool v)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString());
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, bool v, DebugWatcher.DebugCategory cat)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString(), cat);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, int v)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString());
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, int v, DebugWatcher.DebugCategory cat)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString(), cat);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, Vector3 v)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString());
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, Vector3 v, DebugWatcher.DebugCategory cat)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString(), cat);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, Enum v)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString());
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, Enum v, DebugWatcher.DebugCategory cat)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v.ToString(), cat);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, string v)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Watch(string name, string v, DebugWatcher.DebugCategory cat)
	{
		if (DebugWatcher._instance)
		{
			DebugWatcher._instance.Sync(name, v, cat);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public void Sync(string name, string v)
	{
		DebugWatcher.DebugVariable debugVariable = new DebugWatcher.DebugVariable();
		debugVariable.v = v;
		debugVariable.age = Time.realtimeSinceStartup;
		debugVariable.cat = DebugWatcher.DebugCategory.ALL;
		if (DebugWatcher.dictionary.ContainsKey(name))
		{
			DebugWatcher.dictionary[name] = debugVariable;
		}
		else
		{
			DebugWatcher.dictionary.Add(name, debugVariable);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public void Sync(string name, string v, DebugWatcher.DebugCategory cat)
	{
		DebugWatcher.DebugVariable debugVariable = new DebugWatcher.DebugVariable();
		debugVariable.v = v;
		debugVariable.age = Time.realtimeSinceStartup;
		debugVariable.cat = cat;
		if (DebugWatcher.dictionary.ContainsKey(name))
		{
			DebugWatcher.dictionary[name] = debugVariable;
		}
		else
		{
			DebugWatcher.dictionary.Add(name, debugVariable);
		}
	}

	/// <summary>
	/// One stored watch: v is the text, age is the realtimeSinceStartup value at the last Sync (a
	/// timestamp, not an elapsed time), and cat is its category.
	/// </summary>
	private class DebugVariable
	{
		public string v;

		public float age;

		public DebugWatcher.DebugCategory cat;

		public DebugVariable()
		{
		}
	}

	public enum DebugCategory
	{
		/// <summary>
		/// Category stored by every Watch or Sync call that names none.
		/// </summary>
		ALL,
		CAMERA,
		MT,
		RHDO,
		RENVEVIK,
		MF
	}
}
