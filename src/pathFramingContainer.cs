/*
 * Serializable pairing of a transform with one set of framing parameters.
 */
using System;
using UnityEngine;

[Serializable]
public class pathFramingContainer
{
	public Transform followObject;

	public framingParams_t pathFramingParams;

	public pathFramingContainer()
	{
	}
}
