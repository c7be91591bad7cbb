/*
 * Plays the assigned Animation whenever OnConnect is invoked, and does nothing without one.
 */
using UnityEngine;

public class TipModel : MonoBehaviour
{
	public Animation anim;
	
	void OnConnect()
	{
		if (anim)
		{
			anim.Play();
		}
	}
}
