// Stand-in for UnityEngine.Application: a player (not the editor) on this machine. Scene loads go through
// EngineLoop (loaded at the end of the frame; the async forms over two frames). persistentDataPath, which also holds
// PlayerPrefs, is the folder named by the environment variable GAME_DATA_FOLDER, else "PlayerData" next to the
// program; tests point it elsewhere with Application.SetDataFolder(path).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		static string dataFolder;
		static readonly string[] languageCodes = { "zh", "en", "fr", "de", "it", "ja", "ko", "pt", "ru", "es" };

		public static void SetDataFolder(string path)
		{
			dataFolder = path;
			PlayerPrefs.prefs = null;
		}

		public static string persistentDataPath
		{
			get
			{
				string path = dataFolder ?? Environment.GetEnvironmentVariable("GAME_DATA_FOLDER")
					?? Path.Combine(AppContext.BaseDirectory, "PlayerData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version.ToString(3); } }
		public static string unityVersion { get { return "5.4.0f3"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static SystemLanguage systemLanguage
		{
			get
			{
				int i = Array.IndexOf(languageCodes, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
				return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
			}
		}

		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) { EngineLoop.Load(name, false, 0); }
		public static void LoadLevel(int index) { LoadLevel(index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.Load(name, false, 1); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(index.ToString()); }
		public static void LoadLevelAdditive(string name) { EngineLoop.Load(name, true, 0); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineLoop.Load(name, true, 1); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(index.ToString()); }
	}
}
