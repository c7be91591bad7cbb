using System;
using UnityEngine;

namespace ElvaRen.Framework.Localization
{
	/// <summary>
	/// The languages the game ships, and which of them each device language gets.
	/// </summary>
	public class GameLocalizationSettings : ScriptableObject
	{
		[Serializable]
		public class LanguageMapping
		{
			/// <summary>
			/// A locale such as "de-DE".
			/// </summary>
			public string deviceLanguage;
			/// <summary>
			/// Index into Languages.
			/// </summary>
			public int gameLanguage;
		}

		public string[] Languages;
		public LanguageMapping[] LanguageMap;

		public static GameLocalizationSettings Load()
		{
			return Resources.Load<GameLocalizationSettings>("Localization/GameLocalizationSettings");
		}
	}
}
