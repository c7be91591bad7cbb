using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Framework.Localization
{
	/// <summary>
	/// One language's table, an asset named "GameLocalizor - " and the language. Textures and fonts
	/// are loaded from ResourceFolder by their ID; a texture is kept while anything holds a
	/// reference to it.
	/// </summary>
	public class GameLocalizor : ScriptableObject, ILocalizor
	{
		[Serializable]
		public class TextEntry
		{
			public int ElementID;
			public string Identifier;
			public string Text;
		}

		public TextEntry[] Texts;
		public string ResourceFolder;

		private Dictionary<int, TextEntry> byID;
		private Dictionary<string, TextEntry> byIdentifier;
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, int> textureReferences = new Dictionary<string, int>();

		public void Init()
		{
			byID = new Dictionary<int, TextEntry>();
			byIdentifier = new Dictionary<string, TextEntry>();
			for (int i = 0; i < Texts.Length; i++)
			{
				byID[Texts[i].ElementID] = Texts[i];
				if (!string.IsNullOrEmpty(Texts[i].Identifier))
				{
					byIdentifier[Texts[i].Identifier] = Texts[i];
				}
			}
		}

		/// <summary>
		/// An element the table lacks reads as empty.
		/// </summary>
		public string GetText(int elementID)
		{
			if (byID == null)
			{
				Init();
			}
			TextEntry entry;
			return byID.TryGetValue(elementID, out entry) ? entry.Text : string.Empty;
		}

		public string GetText(string identifier)
		{
			if (byIdentifier == null)
			{
				Init();
			}
			TextEntry entry;
			return byIdentifier.TryGetValue(identifier, out entry) ? entry.Text : string.Empty;
		}

		public void UpdateText(int elementID, string text)
		{
			if (byID == null)
			{
				Init();
			}
			TextEntry entry;
			if (byID.TryGetValue(elementID, out entry))
			{
				entry.Text = text;
			}
			else
			{
				byID[elementID] = new TextEntry { ElementID = elementID, Text = text };
			}
		}

		public Texture GetTexture(string elementID)
		{
			Texture texture;
			if (!textures.TryGetValue(elementID, out texture))
			{
				texture = Resources.Load<Texture>(ResourceFolder + elementID);
				textures[elementID] = texture;
				textureReferences[elementID] = 0;
			}
			textureReferences[elementID]++;
			return texture;
		}

		/// <summary>
		/// The last release lets the texture go, to be unloaded with the unused assets.
		/// </summary>
		public void ReleaseTextureReference(string elementID)
		{
			int references;
			if (textureReferences.TryGetValue(elementID, out references))
			{
				if (references > 1)
				{
					textureReferences[elementID] = references - 1;
				}
				else
				{
					textureReferences.Remove(elementID);
					textures.Remove(elementID);
				}
			}
		}

		public Font GetFont(string fontID)
		{
			return Resources.Load<Font>(ResourceFolder + fontID);
		}

		public string GetLang(LanguageID id)
		{
			return Localizor.GetLang(id);
		}

		public LanguageID GetID(string lang)
		{
			return Localizor.GetID(lang);
		}
	}
}
