/*
 * Shows the frame rate cut to a whole number, rewriting the label only when that number changes.
 */
using UnityEngine;
using ElvaRen.Framework;

[RequireComponent(typeof(UILabel))]
public class LabelFPS : MonoBehaviour 
{
    private UILabel label;

    void Start()
    {
        label = GetComponent<UILabel>();
    }

	/// <summary>
	/// Starting at -1 makes the first frame write even when fps is zero.
	/// </summary>
	private int lastCount = -1;

	void LateUpdate()
    {
        int newCount = (int)TimeUtils.fps;

		if(newCount != lastCount)
		{
            label.text = newCount.ToString();
			lastCount = newCount;
		}
	}
}
