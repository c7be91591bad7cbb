/*
 * Draws a scrolling value graph on the GPU by ping-ponging between two render textures. Each
 * UpdateGraph blits the last-written texture into the other through the "Hidden/DebugGraph"
 * material, passing the normalized value, color, tick flag and elapsed real time as shader
 * properties. Only the texture written most recently is returned for display. Changing width or
 * height rebuilds both textures and the material, which discards the graph drawn so far.
 */
using UnityEngine;

public class DebugGraph
{
	/// <summary>
	/// Default screen rectangle for the parameterless GUIDraw; it is independent of the texture
	/// resolution.
	/// </summary>
	public Rect guiRect = new Rect(0f, 0f, 512f, 128f);

	public float maxValue = 1f;

	public float minValue = -1f;

	public Color color = Color.white;

	private int _width = 512;

	private int _height = 128;

	/// <summary>
	/// Counts UpdateGraph calls since the last AddTick; _Tick is 1 only when this reaches 1.
	/// </summary>
	private int framesSinceTick;

	/// <summary>
	/// false means the next blit writes texture 0; true means it writes texture 1.
	/// </summary>
	private bool oddEven;

	private float _lastDataTime;

	private Material material;

	private RenderTexture[] _renderTextures;

	/// <summary>
	/// Returns the texture written by the latest UpdateGraph. Before any update it returns texture
	/// 1, which has been created but never drawn into.
	/// </summary>
	public RenderTexture renderTexture
	{
		get
		{
			if (!this.oddEven)
			{
				return this._renderTextures[1];
			}
			return this._renderTextures[0];
		}
	}

	public int width
	{
		set
		{
			// Snaps to the nearest power of two with a minimum of 4, e.g. 100 becomes 128 and 1
			// becomes 4.
			value = Mathf.Max(4, Mathf.ClosestPowerOfTwo(value));
			this._width = value;
			this.Initialize();
		}
	}

	public int height
	{
		set
		{
			value = Mathf.Max(4, Mathf.ClosestPowerOfTwo(value));
			this._height = value;
			this.Initialize();
		}
	}

	public DebugGraph()
	{
		this._renderTextures = new RenderTexture[0];
		// Starting at 1 means the first UpdateGraph raises it to 2, so no tick is drawn until
		// AddTick is called.
		this.framesSinceTick = 1;
		this.Initialize();
	}

	public DebugGraph(Color color, float minValue, float maxValue)
	{
		this._renderTextures = new RenderTexture[0];
		this.framesSinceTick = 1;
		this.color = color;
		this.minValue = minValue;
		this.maxValue = maxValue;
		this.Initialize();
	}

	/// <summary>
	/// The next UpdateGraph raises the counter to 1 and draws a tick; the update after that raises
	/// it to 2 and draws none.
	/// </summary>
	public void AddTick()
	{
		this.framesSinceTick = 0;
	}

	public void AddValue(float value)
	{
		this.UpdateGraph(value);
	}

	public void AddValue(int value)
	{
		this.UpdateGraph((float)value);
	}

	private void Initialize()
	{
		// The constructor sets an empty array, so on first use there are no textures to release.
		if (this._renderTextures.Length > 0)
		{
			this._renderTextures[0].Release();
			this._renderTextures[1].Release();
		}
		if (this.material != null)
		{
			this.material = null;
		}
		this._renderTextures = new RenderTexture[2];
		this._renderTextures[0] = new RenderTexture(this._width, this._height, 0);
		this._renderTextures[1] = new RenderTexture(this._width, this._height, 0);
		this._renderTextures[0].useMipMap = false;
		this._renderTextures[1].useMipMap = false;
		this._renderTextures[0].filterMode = FilterMode.Point;
		this._renderTextures[1].filterMode = FilterMode.Point;
		this._renderTextures[0].Create();
		this._renderTextures[1].Create();
		this.material = new Material(Shader.Find("Hidden/DebugGraph"));
	}

	/// <summary>
	/// Maps data into the 0 to 1 range of minValue to maxValue without clamping. With min -1 and
	/// max 1, a value of 0.5 gives 0.75, and a value of 2 gives 1.5. A zero range is treated as 1
	/// to avoid dividing by zero.
	/// </summary>
	public void UpdateGraph(float data)
	{
		this.framesSinceTick++;
		if (this.framesSinceTick >= 2)
		{
			this.material.SetFloat("_Tick", 0f);
		}
		else
		{
			this.material.SetFloat("_Tick", 1f);
		}
		float normalized = data;
		float range = this.maxValue - this.minValue;
		if (range == 0f)
		{
			range = 1f;
		}
		normalized = (data - this.minValue) / range;
		this.material.SetColor("_Color", this.color);
		this.material.SetFloat("_Data", normalized);
		// Real seconds since the previous update; the first call measures from startup, because
		// _lastDataTime starts at 0.
		this.material.SetFloat("_DataTime", Time.realtimeSinceStartup - this._lastDataTime);
		this._lastDataTime = Time.realtimeSinceStartup;
		if (!this.oddEven)
		{
			Graphics.Blit(this._renderTextures[1], this._renderTextures[0], this.material);
		}
		else
		{
			Graphics.Blit(this._renderTextures[0], this._renderTextures[1], this.material);
		}
		// Flipping after the blit makes the renderTexture getter point at the texture just
		// written.
		this.oddEven = !this.oddEven;
	}

	public void GUIDraw()
	{
		this.GUIDraw(this.guiRect);
	}

	public void GUIDraw(float left, float top, float width, float height)
	{
		this.GUIDraw(new Rect(left, top, width, height));
	}

	public void GUIDraw(Vector2 upperLeft, Vector2 size)
	{
		this.GUIDraw(new Rect(upperLeft.x, upperLeft.y, size.x, size.y));
	}

	/// <summary>
	/// GUI.DrawTexture works only during OnGUI, so every GUIDraw overload must be called from an
	/// OnGUI callback.
	/// </summary>
	public void GUIDraw(Rect rect)
	{
		GUI.DrawTexture(rect, this.renderTexture);
	}
}
