/*
 * Turns on one randomly picked renderer and turns off the rest.
 */
using UnityEngine;

public class RandomizeEnabledRenderer : EditorBehaviour
{
	public Renderer[] renderers;

	public void Randomize()
	{
		// The maximum is exclusive, so the index runs from 0 to Length-1.
		int enabledIndex = Random.Range(0, this.renderers.Length);
		for (int i = 0; i < this.renderers.Length; i++)
		{
			if (i == enabledIndex)
			{
				this.renderers[i].enabled = true;
			}
			else
			{
				this.renderers[i].enabled = false;
			}
		}
	}
}
