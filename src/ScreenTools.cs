/*
 * Converts between viewport, screen and GUI positions, and between pixels and inches, using a
 * single chosen DPI value.
 */
using UnityEngine;

public static class ScreenTools
{
	public static float OverrideDPI;

	public static float DefaultDPI = 96f;

	public static Vector2 ScreenSizeInches
	{
		get
		{
			return ScreenTools.ScreenPixelsToInches(new Vector2((float)Screen.width, (float)Screen.height));
		}
	}

	public static float DPI
	{
		get
		{
			// A nonzero OverrideDPI wins. Screen.dpi below 1 counts as unknown and gives
			// DefaultDPI, so 192 pixels become 2 inches at 96 DPI.
			if (0f != ScreenTools.OverrideDPI)
			{
				return ScreenTools.OverrideDPI;
			}
			if (Screen.dpi < 1f)
			{
				return ScreenTools.DefaultDPI;
			}
			return Screen.dpi;
		}
	}

	public static Vector2 ViewportToScreenPosition(Vector2 viewportPosition)
	{
		return new Vector2(viewportPosition.x * (float)Screen.width, viewportPosition.y * (float)Screen.height);
	}

	public static Vector2 ScreenToViewportPosition(Vector2 screenPosition)
	{
		return new Vector2(screenPosition.x / (float)Screen.width, screenPosition.y / (float)Screen.height);
	}

	public static Vector2 ScreenToGUI(Vector2 screenPos)
	{
		// Screen y counts up from the bottom and GUI y counts down from the top; for example, y
		// 100 on a 1080-pixel-high screen becomes 980.
		return new Vector2(screenPos.x, (float)Screen.height - screenPos.y);
	}

	public static Vector2 ScreenPixelsToInches(Vector2 screenPosPixels)
	{
		return screenPosPixels / ScreenTools.DPI;
	}

	public static float ScreenPixelsToInches(float screenDistPixels)
	{
		return screenDistPixels / ScreenTools.DPI;
	}

	public static Vector2 ScreenInchesToPixels(Vector2 screenPosInches)
	{
		return screenPosInches * ScreenTools.DPI;
	}

	public static float ScreenInchesToPixels(float screenDistInches)
	{
		return screenDistInches * ScreenTools.DPI;
	}
}
