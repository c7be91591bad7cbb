/*
 * Writes the build version name into the attached label once, at start.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelBuildVersion : MonoBehaviour
{
	void Start () {
		GetComponent<UILabel>().text = BuildVersionInfo.GetName();
	}
}
