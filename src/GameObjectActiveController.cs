/*
 * Each LateUpdate, activates the group whose index equals enabledGroup truncated to an int and
 * deactivates every other group.
 */
using UnityEngine;

[System.Serializable]
public class ActiveGroup {

	public string name;
	public GameObject[] gameObjects;
	
	public void SetActive(bool active) {
		for (int i = 0; i < gameObjects.Length; i++) {
			gameObjects[i].SetActive(active);
		}
	}

}

public class GameObjectActiveController : MonoBehaviour {

	public float enabledGroup = 0;
	public ActiveGroup[] groups;
	
	void Start () {
		
	}
	
	void LateUpdate () {
		for(int i = 0; i < groups.Length; i ++) {
			// An enabledGroup outside the array's range matches no index, so every group is
			// deactivated.
			if (i == (int)enabledGroup) {
				groups[i].SetActive(true);
			}
			else {
				groups[i].SetActive(false);
			}
		}
	}
	
}
