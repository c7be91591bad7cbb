/*
 * If no widgets were assigned in the inspector, Awake fills SizingWidgets with every UIWidget in
 * the children, inactive ones included.
 */
using UnityEngine;

public class FastSizer : MonoBehaviour {

    public UIWidget[] SizingWidgets;
	
	void Awake () {
        if (SizingWidgets == null || SizingWidgets.Length == 0) {
            SizingWidgets = GetComponentsInChildren<UIWidget>(true);
        }
	}
}
