/*
 * An asset that bundles an atlas, a sprite name and a tint, which SetOnSprite copies onto a
 * UISprite in one call.
 */
using UnityEngine;
using ElvaRen.Framework;

[Category("UI")]
public class AtlasIcon : ScriptableObject {

	public UIAtlas Atlas;
	public string SpriteName;
	public Color Color = Color.white;

	public void SetOnSprite(UISprite sprite)
	{
		sprite.atlas = Atlas;
		sprite.spriteName = SpriteName;
		sprite.color = Color;
	}
}
