using System;

namespace ElvaRen.Framework.Localization
{
	/// <summary>
	/// A text by its element ID in the loaded language's table.
	/// </summary>
	[Serializable]
	public class LocalizedString
	{
		public static readonly LocalizedString Empty = new LocalizedString { ElementID = -1 };

		public int ElementID;

		public string Text
		{
			get { return Localizor.Instance.GetText(ElementID); }
		}
	}
}
