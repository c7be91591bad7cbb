/*
 * Starts a set of CurveMovers when this action activates and stops them on reset, skipping null
 * entries. Start can append every CurveMover on this object and its children after the ones
 * assigned in the inspector. Activation also posts the configured audio event on
 * _audioEventGameObject.
 */
using UnityEngine;

public class StartCurveMoverAction : BaseAction 
{
	public CurveMover[] movers;
	public bool addChildMovers;
	[SerializeField] private FabricAudioEventTrigger _startMoverAudioEvent;
	[SerializeField] private GameObject _audioEventGameObject;
	
	protected override void Start ()
	{
		base.Start ();
	
		if (addChildMovers)
		{
			CurveMover[] childRotators = GetComponentsInChildren<CurveMover>();
			
			CurveMover[] newAllRotators = new CurveMover[childRotators.Length+movers.Length];
			
			for (int i = 0; i<movers.Length; i++)
			{
				newAllRotators[i] = movers[i];	
			}
			
			for (int i = 0; i<childRotators.Length; i++)
			{
				newAllRotators[i+movers.Length] = childRotators[i];	
			}
			
			movers = newAllRotators;
		}		
	}
	
	protected override void DoOnActivate () 
	{
		base.DoOnActivate ();
		for (int i = 0; i < movers.Length; i++) 
		{
			if(movers[i] != null)
			{
				movers[i].DoMove = true;
				movers[i].Restart ();
			}
		}
		// The event is posted once per activation, after every non-null mover has started.
		_startMoverAudioEvent.PostEvent(_audioEventGameObject);
	}
	
	protected override void DoOnReset () 
	{
		base.DoOnReset ();
		for (int i = 0; i < movers.Length; i++) 
		{
			if(movers[i] != null)
			{
				movers[i].DoMove = false;	
			}
		}
	}
}
