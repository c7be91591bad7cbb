using System;
using UnityEngine;

namespace ElvaRen.Framework.Localization
{
	/// <summary>
	/// A texture that differs per language. Each read of Texture holds a reference that
	/// Localizor.Instance.ReleaseTextureReference(ElementID) gives back.
	/// </summary>
	[Serializable]
	public class LocalizedTexture
	{
		public string ElementID;

		public Texture Texture
		{
			get { return Localizor.Instance.GetTexture(ElementID); }
		}
	}
}
