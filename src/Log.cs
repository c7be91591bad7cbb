using UnityEngine;

/// <summary>
/// Game log, written to the engine's console.
/// </summary>
public static class Log
{
	public enum Category
	{
		Sound
	}

	public static void Error(string message, Object context = null)
	{
		Debug.LogError(message, context);
	}

	public static void Warn(string message)
	{
		Debug.LogWarning(message);
	}

	public static void Info(string message)
	{
		Debug.Log(message);
	}
}
