/*
 * Data-less ScriptableObject asset type whose instances can act as identity-only reference
 * objects.
 */
using UnityEngine;

public class HighlightUIReference : ScriptableObject
{

}
