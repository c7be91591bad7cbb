/*
 * Its Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;

public class ChallengePanel : MonoBehaviour 
{


	void Start () 
	{

	}
	
	void Update () 
	{

	}

}
