// Stand-in for NGUI's widgets and panels (Tasharen, global namespace). Nothing is drawn: widgets keep the
// values set on them (text, colour, sprite, atlas, texture, size, fill, depth), MakePixelPerfect snaps the
// transform as NGUI's base widget does, and a panel's Refresh has no draw calls to rebuild.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
	public Color color { get; set; } = Color.white;
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public virtual Texture mainTexture { get; set; }
	public virtual Material material { get; set; }

	/// <summary>Rounds the local position to whole pixels and the local scale to its sign.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), (float)Math.Round(pos.z));
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public abstract class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
	public UIAtlas atlas { get; set; }
}

public class UITexture : UIBasicSprite
{
}

public class UIPanel : UIRect
{
	public int depth { get; set; }

	/// <summary>NGUI rebuilds the panel's draw calls here; the stand-in draws nothing.</summary>
	public void Refresh()
	{
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
}
