using System;

namespace ElvaRen.Framework.Localization
{
	[Serializable]
	public class LanguageUpdate
	{
		[Serializable]
		public class ElementUpdate
		{
			public int ElementID;
			public string Text;
		}

		/// <summary>
		/// The language name, as in the settings' Languages.
		/// </summary>
		public string Language;
		public ElementUpdate[] Updates;
	}
}
