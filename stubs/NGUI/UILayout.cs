// Stand-in for NGUI's layout and scrolling parts and its input camera (Tasharen, global namespace). Grids and
// tables really lay out their active children on localPosition; SpringPanel really springs a panel to its
// target; scroll views keep no bounds or scroll bars; UICamera has no pointer, since input reports nothing.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	bool mReposition;

	/// <summary>Setting it lays the grid out in its next Update.</summary>
	public bool repositionNow
	{
		set
		{
			if (!value) return;
			mReposition = true;
			enabled = true;
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	/// <summary>Places the active children one cell apart in a row going right from the grid's origin (NGUI's
	/// default: horizontal, no limit per line).</summary>
	public void Reposition()
	{
		mReposition = false;
		int x = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
		}
	}
}

public class UITable : UIWidgetContainer
{
	/// <summary>
	/// Lays the active children out side by side in one row going right (NGUI's default: no column limit,
	/// no padding), their tops on the table's origin. Each child's size is the box around the widgets under
	/// it (centred on their positions, width by height).
	/// </summary>
	public void Reposition()
	{
		float x = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector2 min, max;
			WidgetBox(t, out min, out max);
			t.localPosition = new Vector3(x - min.x, -max.y, t.localPosition.z);
			x += max.x - min.x;
		}
	}

	/// <summary>The box around the child's widgets, relative to the child and scaled as the child is.</summary>
	static void WidgetBox(Transform child, out Vector2 min, out Vector2 max)
	{
		min = max = Vector2.zero;
		bool first = true;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
		{
			Vector3 c = child.InverseTransformPoint(w.transform.position);
			Vector2 lo = new Vector2(c.x - w.width * 0.5f, c.y - w.height * 0.5f);
			Vector2 hi = new Vector2(c.x + w.width * 0.5f, c.y + w.height * 0.5f);
			min = first ? lo : new Vector2(Math.Min(min.x, lo.x), Math.Min(min.y, lo.y));
			max = first ? hi : new Vector2(Math.Max(max.x, hi.x), Math.Max(max.y, hi.y));
			first = false;
		}
		Vector3 s = child.localScale;
		min = new Vector2(min.x * s.x, min.y * s.y);
		max = new Vector2(max.x * s.x, max.y * s.y);
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStartPosition;

	void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	/// <summary>Stops any spring and moves the content back to where it started.</summary>
	public void ResetPosition()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null) spring.enabled = false;
		transform.localPosition = mStartPosition;
	}

	/// <summary>NGUI recalculates the content bounds lazily after this; the stand-in keeps none.</summary>
	public void InvalidateBounds()
	{
	}

	/// <summary>NGUI moves the linked scroll bars to the content; the stand-in links none.</summary>
	public void UpdateScrollbars()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	/// <summary>Starts (or retargets) the spring on the object, moving its localPosition to pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	/// <summary>Eases toward the target on real time, as NGUI's spring does, and stops on arrival.</summary>
	void Update()
	{
		float dt = Math.Min(Time.unscaledDeltaTime, 1f);
		float factor = 1f - (float)Math.Pow(1.0 - Math.Min(0.001 * strength, 1.0), Math.Round(dt * 1000f));
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, factor);
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
	}

	/// <summary>The touch being handled; none, since input reports nothing.</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>Whether the pointer is over the object; never, since input reports nothing.</summary>
	public static bool IsHighlighted(GameObject go)
	{
		return false;
	}
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent at its origin, keeping the prefab's name and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
