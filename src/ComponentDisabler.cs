/*
 * Switches off and later back on the renderers, Animation components and MonoBehaviours in this
 * object's hierarchy. It records exactly which ones it turned off, so the later call restores only
 * those. The componentsDisabled flag makes repeated calls in the same direction do nothing.
 * DisableComponents must come before EnableComponents for anything to be restored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentDisabler : MonoBehaviour {

	private bool componentsDisabled = false;
	private List<Renderer> disabledRenderes = new List<Renderer>();
	private List<Animation> disabledAnimations = new List<Animation>();
	private List<MonoBehaviour> disabledMonoBehaviours = new List<MonoBehaviour>();

	/// <summary>
	/// Disables the renderers, behaviours and animations in this hierarchy, except this component.
	/// </summary>
	public void DisableComponents() {
		if (componentsDisabled) {
			return;
		}
		componentsDisabled = true;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		MonoBehaviour[] monoBehaviours = GetComponentsInChildren<MonoBehaviour>();
		Animation[] animations = GetComponentsInChildren<Animation>();


		for (int i = 0; i < renderers.Length; i++) {
			// Components that were already disabled are not recorded, so EnableComponents will not
			// switch them on.
			if (!renderers[i].enabled) continue;
			renderers[i].enabled = false;
			disabledRenderes.Add(renderers[i]);
		}


		for (int i = 0; i < monoBehaviours.Length; i++) {
			// Skips itself so this component stays enabled and can still restore the others.
			if (monoBehaviours[i] != this && monoBehaviours[i].enabled) {
                monoBehaviours[i].enabled = false;
				disabledMonoBehaviours.Add(monoBehaviours[i]);
			}
		}

		for (int i = 0; i < animations.Length; i++) {
			if (!animations[i].enabled) continue;
            animations[i].enabled = false;
			disabledAnimations.Add(animations[i]);
		}
	}

	void OnDestroy() {
	}

	public void EnableComponents() {
		if (!componentsDisabled) {
			return;
		}
		componentsDisabled = false;

		for (int i = 0; i < disabledRenderes.Count; i++) {
			// A recorded component may have been destroyed while disabled; Unity's null check
			// skips it.
			if (disabledRenderes[i] != null) disabledRenderes[i].enabled = true;
		}


		for (int i = 0; i < disabledMonoBehaviours.Count; i++) {
			if (disabledMonoBehaviours[i] != null) disabledMonoBehaviours[i].enabled = true;
		}

		for (int i = 0; i < disabledAnimations.Count; i++) {
			if (disabledAnimations[i] != null) disabledAnimations[i].enabled = true;
		}

		// The lists are emptied so a later disable records a fresh set.
		disabledRenderes.Clear();
		disabledMonoBehaviours.Clear();
		disabledAnimations.Clear();
	}
}
