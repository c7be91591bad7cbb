namespace ElvaRen.Framework.Localization
{
	/// <summary>
	/// A language by its index in the localization settings.
	/// </summary>
	public struct LanguageID
	{
		private readonly int index;

		public LanguageID(int index)
		{
			this.index = index;
		}

		public string Lang
		{
			get { return Localizor.GetLang(this); }
		}

		public static explicit operator int(LanguageID id)
		{
			return id.index;
		}
	}
}
