/*
 * Shows or hides the assigned model object through Enable and Disable.
 */
using UnityEngine;

public class PhysicalTentacle : MonoBehaviour {

	public GameObject model;

	public void Disable () {
		model.SetActive(false);
	}

	public void Enable()
	{
		model.SetActive(true);
	}
}
