/*
 * A property attribute with no members, serving only as a marker.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{ 
}
