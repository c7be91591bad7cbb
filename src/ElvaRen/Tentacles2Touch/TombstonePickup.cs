/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class TombstonePickup : MonoBehaviour {

	}
}
