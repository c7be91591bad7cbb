/*
 * Destroys its GameObject at Awake when running on the Windows Phone 8 player.
 */
using UnityEngine;

public class RemoveOnWinPhone : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        if (Application.platform == RuntimePlatform.WP8Player)
        {
            Destroy(gameObject);
        }
	}

}
