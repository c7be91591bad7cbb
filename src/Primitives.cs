/*
 * Creates a GameObject of one of Unity's built-in primitive types.
 */
using UnityEngine;

internal class Primitives
{
	private static GameObject Create(PrimitiveType type)
	{
		return GameObject.CreatePrimitive(type);
	}

	private static GameObject Create(PrimitiveTypeExtended type)
	{
		return null;
	}
}
