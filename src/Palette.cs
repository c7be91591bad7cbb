/*
 * Holds an inspector-editable, serialized list of named colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Palette : MonoBehaviour
{
	[Serializable]
	public class PaletteData
	{
		public string Name = "New color";

		public Color Color;
	}

	public List<Palette.PaletteData> Colors;
}
