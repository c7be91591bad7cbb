/*
 * Registers a named anchor in a static ID-to-object table while the anchor exists. It reports the
 * anchor's position in screen coordinates through either the UI camera or the gameplay camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBlingPosition : MonoBehaviour {

    public enum BlingPositionID
    {
        ChallengeCompletedStart,
        HUDCoinPosition,
        HealthHUDLastHeart,
        LemmyBody,
        DirectReference,
    }

    public BlingPositionID blingPositionID;

    public enum ScreenSpaceCameras
    {
        UICam,
        GameplayCam,
    }
    public ScreenSpaceCameras ScreenSpaceCamera = 0;

    public static Dictionary<BlingPositionID, UIBlingPosition> blingPositions = new Dictionary<BlingPositionID, UIBlingPosition>();

	void Awake () 
    {
        // Only the first object with a given ID is registered. A duplicate logs a warning and is
        // left out.
        if (!blingPositions.ContainsKey(blingPositionID))
        {
            blingPositions.Add(blingPositionID, this);
        }
        else
        {
            Debug.LogWarning("Trying to add exiting bling key " + blingPositionID + " to blingPositions.");
        }
	}

    void OnDestroy()
    {
        // Removal is by ID, so destroying a duplicate that was left out also removes the
        // registered entry for that ID.
        blingPositions.Remove(blingPositionID);
    }

    public Vector3 GetScreenPosition()
    {
        if (ScreenSpaceCamera == ScreenSpaceCameras.UICam)
        {
            return UIController.UIWorldToScreen(transform.position);
        }
        else if (ScreenSpaceCamera == ScreenSpaceCameras.GameplayCam)
        {
            return MainCamera.Instance.WorldToScreenPoint(transform.position);
        }

        // An enum value other than the two cameras yields the zero vector.
        return Vector3.zero;
    }
}
