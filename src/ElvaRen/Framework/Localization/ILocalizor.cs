/*
 * Contract for localized lookups: text by numeric ID or string identifier, textures and fonts by
 * string key, and conversion between language strings and LanguageID.
 */
using UnityEngine;

namespace ElvaRen.Framework.Localization {
	public interface ILocalizor {
		string GetText(int elementID);
		string GetText(string identifier);
		void UpdateText(int elementID, string text);
		Texture GetTexture(string elementID);
		void ReleaseTextureReference(string elementID);
		void Init();

		Font GetFont(string fontID);

		string GetLang(LanguageID id);
		LanguageID GetID(string lang);
	}
}
