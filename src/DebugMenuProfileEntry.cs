/*
 * Holds serialized references to one debug menu row's labels and its get and remove buttons, with
 * no behavior of its own.
 */
using UnityEngine;

public class DebugMenuProfileEntry : MonoBehaviour
{
	public UILabel entryLabel;
	public UILabel entryAmmount;
	public UIButton buttonGet;
	public UIButton buttonRemove;
}
