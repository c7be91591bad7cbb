/*
 * Holds a start and end color and blends the sprite's color between them by a progress value.
 */
using UnityEngine;

public class InterpolateSpriteColor : MonoBehaviour 
{
	public Color startColor;
    public Color endColor;

    private UISprite sprite;

	void Awake () 
    {	
        sprite = gameObject.GetComponent<UISprite>();		
	}

    /// <summary>
    /// Color.Lerp clamps progress to the range 0 to 1. For example, 0.25 gives a color one quarter
    /// of the way from startColor to endColor. Does nothing if Awake found no UISprite.
    /// </summary>
    void SetColor(float progress)
    {
        if (sprite != null)
        {
            sprite.color = Color.Lerp(startColor, endColor, progress);
        }
    }
}
