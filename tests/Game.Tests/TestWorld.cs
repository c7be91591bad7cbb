using System;
using System.IO;
using System.Reflection;
using ElvaRen.Framework;
using UnityEngine;

// The engine and the game keep their world in statics: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh engine, message system and data folder for a test. The game's singletons refuse to
	/// come back once destroyed (a guard for shutdown), so their flags are cleared as a new start
	/// would have them.
	/// </summary>
	static class TestWorld
	{
		public static string Reset()
		{
			EngineLoop.Reset();
			MessageSystem.Reset(false);
			// Subscriptions made without an owner belong to this object, which the engine reset destroyed.
			MessageSystem.gameObject = new GameObject("MessageSystem GameObject");
			foreach (Type type in typeof(MonoSingleton<>).Assembly.GetTypes())
			{
				for (Type t = type; t != null; t = t.BaseType)
				{
					if (t.IsGenericType && !t.ContainsGenericParameters)
					{
						FieldInfo destroyed = t.GetField("hasBeenDestroyed", BindingFlags.Static | BindingFlags.NonPublic);
						if (destroyed != null)
						{
							destroyed.SetValue(null, false);
						}
					}
				}
			}
			string folder = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
			Application.SetDataFolder(folder);
			return folder;
		}
	}
}
