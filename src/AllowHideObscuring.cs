/*
 * Marker component whose presence makes BaseCameraController.DoHideObscuring return true.
 */
using UnityEngine;

public class AllowHideObscuring : MonoBehaviour {
}
