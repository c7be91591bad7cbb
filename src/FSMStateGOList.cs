/*
 * An FSM state carrying a group of GameObjects that it shows or hides together; a null list is
 * skipped.
 */
using UnityEngine;

[System.Serializable]
public class FSMStateGOList : FSMState 
{
	public GameObject[] goList;

	public void ToggleListActive(bool active) 
	{
		if (goList == null) 
		{
			return ;
		}
		
		for (int i = 0 ; i < goList.Length ; i++) 
		{
			goList[i].SetActive(active);
		}
	}
}
