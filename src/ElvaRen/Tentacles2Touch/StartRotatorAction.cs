/*
 * Starts a set of Rotators when this action activates and stops them on reset. Start can append
 * every Rotator on this object and its children after the ones assigned in the inspector, so a
 * rotator present in both is listed twice.
 */
using UnityEngine;

namespace ElvaRen.Tentacles2Touch {
public class StartRotatorAction : BaseAction {
	
	public Rotator[] rotators;
	public bool addChildRotators;
	
	protected override void Start ()
	{
	
		if (addChildRotators)
		{
			Rotator[] childRotators = GetComponentsInChildren<Rotator>();
			
			Rotator[] newAllRotators = new Rotator[childRotators.Length+rotators.Length];
			
			for (int i = 0; i<rotators.Length; i++)
			{
				newAllRotators[i] = rotators[i];	
			}
			
			for (int i = 0; i<childRotators.Length; i++)
			{
				newAllRotators[i+rotators.Length] = childRotators[i];	
			}
			
			rotators = newAllRotators;
		}
		
	}
	
	protected override void DoOnActivate () {
		base.DoOnActivate ();
		foreach (Rotator mover in rotators) {
			mover.DoRotation = true;
			mover.Restart ();
		}
	}
	
	protected override void DoOnReset () {
		base.DoOnReset ();
		foreach (Rotator mover in rotators) {
			// Reset only turns rotation off; Restart is left to the next activation.
			mover.DoRotation = false;	
		}
	}
}

}
