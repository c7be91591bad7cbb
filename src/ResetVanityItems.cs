/*
 * When the panel finishes closing, puts the vanity items back to the equipped ones, using the
 * panel set in the inspector or else the one on this object.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[RequireComponent(typeof(AnimatedPanel))]
public class ResetVanityItems : MonoBehaviour
{

    [SerializeField]
    private AnimatedPanel _animatedPanel;

    // Use this for initialization
    void Start ()
	{
        if (_animatedPanel == null) {
            _animatedPanel = GetComponent<AnimatedPanel>();
        }

        _animatedPanel.CloseEndEvent += OnClose;
	}

    private void OnClose() {
        if (LemmyVanityItemsHandler.Instance != null) {
            LemmyVanityItemsHandler.Instance.ResetToEquippedItems();
        }
    }
}
