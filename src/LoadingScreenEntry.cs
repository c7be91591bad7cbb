/*
 * One first-run loading stage, shown once curved loading progress reaches loadingFractionStart.
 */
using System;
using UnityEngine;
using ElvaRen.Framework.Localization;

[Serializable]
public class LoadingScreenEntry
{
	public Material material;

	public LocalizedTexture texture;
	public LocalizedString subtitle;

	public float loadingFractionStart;
}
