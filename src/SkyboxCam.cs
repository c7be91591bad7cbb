/*
 * Keeps the camera's rotation matched to the main camera's, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyboxCam : MonoBehaviour
{
	public Transform startPosition;

	public float copyMovementFraction;

	private Vector3 lastMainCamPos;

	private bool lastPosSet;

	private void Start()
	{
		base.transform.position = this.startPosition.position;
		base.transform.rotation = this.startPosition.rotation;
	}

	private void LateUpdate()
	{
		if (null != Camera.main)
		{
			base.transform.rotation = Camera.main.transform.rotation;
			// The first frame only records the position. With a fraction of 0.01, 100 units of
			// main-camera travel move this camera by 1 unit.
			if (this.lastPosSet)
			{
				Vector3 b = Camera.main.transform.position - this.lastMainCamPos;
				this.transform.position += b * this.copyMovementFraction;
			}
			this.lastMainCamPos = Camera.main.transform.position;
			this.lastPosSet = true;
		}
	}
}
