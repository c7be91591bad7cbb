using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvaRen.Framework;
using UnityEngine;

// The engine and the game keep their world in statics: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh engine, message system and data folder for a test, as a new start of the program has
	/// them: the static fields of the game and the stand-ins go back to the values they had before the
	/// first test, and collections that were empty then are emptied.
	/// </summary>
	static class TestWorld
	{
		class Start
		{
			public FieldInfo Field;
			public object Value;
			public MethodInfo Clear;
		}

		static List<Start> initial;

		public static string Reset()
		{
			EngineLoop.Reset();
			if (initial == null)
			{
				initial = Statics().Select(field => new Start { Field = field, Value = field.GetValue(null) }).ToList();
				foreach (Start start in initial)
				{
					if (start.Value is IEnumerable items && !(start.Value is string) && !items.GetEnumerator().MoveNext())
					{
						start.Clear = start.Value.GetType().GetMethod("Clear", Type.EmptyTypes);
					}
				}
			}
			foreach (Start start in initial)
			{
				if (!start.Field.IsInitOnly)
				{
					start.Field.SetValue(null, start.Value);
				}
				start.Clear?.Invoke(start.Value, null);
			}
			MessageSystem.Reset(false);
			// Subscriptions made without an owner belong to this object, which the engine reset destroyed.
			MessageSystem.gameObject = new GameObject("MessageSystem GameObject");
			UnityEngine.Object.DontDestroyOnLoad(MessageSystem.gameObject);
			// The sprint session is made once, with the program (a readonly static): it hears the gold picked up again.
			MessageSystem.Register((Action<ElvaRen.Messages.Tentacles2Touch.SessionMessages.AddGold>)Delegate.CreateDelegate(
				typeof(Action<ElvaRen.Messages.Tentacles2Touch.SessionMessages.AddGold>), SessionHandler.SprintSession, "OnAddGold"));
			string folder = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
			Application.SetDataFolder(folder);
			return folder;
		}

		/// <summary>
		/// The static fields of the game's and the stand-ins' types, with those of the generic bases
		/// (the singletons) the types are built on.
		/// </summary>
		static IEnumerable<FieldInfo> Statics()
		{
			var types = new HashSet<Type>();
			foreach (Assembly assembly in new[] { typeof(MonoSingleton<>).Assembly, typeof(EngineLoop).Assembly })
			{
				foreach (Type type in assembly.GetTypes())
				{
					for (Type t = type; t != null && !t.ContainsGenericParameters; t = t.BaseType)
					{
						types.Add(t);
					}
				}
			}
			return types.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(field => !field.IsLiteral).ToList();
		}
	}
}
