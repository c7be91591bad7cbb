using UnityEngine;

namespace ElvaRen.Framework.Localization
{
	/// <summary>
	/// Text corrections that arrive with a data sync, applied over the shipped tables.
	/// </summary>
	public class LocalizationUpdates : ScriptableObject
	{
		public LanguageUpdate[] Updates;
	}
}
