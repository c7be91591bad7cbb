namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// The current settings of one kind, as the active effects of the paired kind (TEffect) leave
	/// them. The same object is handed out every time and kept up to date, so callers may keep it.
	/// </summary>
	public static class EffectSetting<TSettings, TEffect> where TEffect : ItemEffect
	{
		public static TSettings Get()
		{
			return ItemEffectManager.Instance.GetSettings<TSettings>();
		}
	}
}
