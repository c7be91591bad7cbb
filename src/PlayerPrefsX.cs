/*
 * Stores booleans in PlayerPrefs as 1 and 0; only a stored 1 reads as true.
 */
using UnityEngine;

public class PlayerPrefsX
{
	public static void SetBool(string name, bool booleanValue)
	{
		if (PlayerPrefsX.GetBool(name) != booleanValue)
		{
			PlayerPrefs.SetInt(name, (!booleanValue) ? 0 : 1);
		}
	}

	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		// defaultValue applies only to a missing key.
		return (!PlayerPrefs.HasKey(name)) ? defaultValue : PlayerPrefsX.GetBool(name);
	}
}
