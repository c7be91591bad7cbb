/*
 * Component whose section-reset and destroy handlers are empty, doing no work.
 */
using UnityEngine;

public class StaticBatchOnSectionReset : MonoBehaviour {

	private void OnSectionReset()
	{
	}

	void OnDestroy()
	{
	}
}
