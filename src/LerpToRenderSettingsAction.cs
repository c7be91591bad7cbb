/*
 * On activation, starts a blend to the given render settings over duration, without running the
 * base activation.
 */
using UnityEngine;

public class LerpToRenderSettingsAction : BaseAction
{

	public RenderAndEffectSettings settings;

	public float duration = 1;

	protected override void DoOnActivate ()
	{
		RenderSettingsHandler.LerpToSettings(settings, duration);
	}
}
