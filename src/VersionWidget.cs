/*
 * On start, shows the build version and, if a second label is assigned, the stored cloud profile
 * ID.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class VersionWidget : MonoBehaviour
{
    [SerializeField] private UILabel _label;
    [SerializeField] private UILabel _cloudIDLabel;

    void Start()
	{
		_label.text = BuildVersionInfo.Get().Version;
	    if (_cloudIDLabel != null)
	    {
	        _cloudIDLabel.text = BrainCloudWrapper.GetInstance().GetStoredProfileId();    
	    }
    }
}
