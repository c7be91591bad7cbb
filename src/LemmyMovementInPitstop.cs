using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;

/// <summary>
/// Usage:
/// Use as a component
/// Statemachine works with MessageSystem send/listen messages
/// 
/// Messages that are used in this script
/// 
/// //Input
/// 
/// OnPitStopMenuFullyOpened  - This message is being listened for, it starts the back and forth movement.
/// ExitFirstPitStop, ExitPitStop - These messages stop the movement.
/// 
/// //Sending
/// 
/// ShootTentaclesAtTransforms - gives the transforms to the thing receiving the message.
/// </summary>
public class LemmyMovementInPitstop : FSMMonoBehaviour
{
	public LemmyTentacleMovementEntry[] backAndForthPositions;
	
	public LemmyTentacleMovementEntry[] defaultPositions;
	
	public GameObject InPitstopForceField;
	
	FSMState backAndForth;
	
	void Start()
	{
		AddStateToList("idleInPitstop");

		backAndForth = AddStateToList("backAndForth", BackAndForthUpdate, BackAndForthEnter, BackAndForthExit);
		// The state loops into itself every 10 seconds, so the timed tentacle entries replay each
		// cycle.
		backAndForth.stateDuration = 10f;
		backAndForth.nextState = backAndForth;

		MessageSystem.Register<OnPitStopMenuFullyOpened>(OnPitStopMenuFullyOpened, gameObject);
		
		MessageSystem.Register<ExitFirstPitStop>(ExitFirstPitStop, gameObject);
		MessageSystem.Register<ExitPitStop>(ExitPitStop, gameObject);
	}

	void OnPitStopMenuFullyOpened(OnPitStopMenuFullyOpened message)
	{
		ChangeState(backAndForth);
	}

	void ExitFirstPitStop(ExitFirstPitStop message)
	{
		ChangeToNoState();
	}

	void ExitPitStop(ExitPitStop message)
	{
		ChangeToNoState();
	}
	
	void BackAndForthEnter()
	{
		// The force field is hidden only while the back-and-forth moves play and comes back
		// whenever the state exits.
		InPitstopForceField.gameObject.SetActive(false);
	}

	void BackAndForthUpdate(float deltaTime)
	{
		float lastTime = stateTime - deltaTime;
		for (int i = 0; i < backAndForthPositions.Length; i++)
		{
			// An entry fires once per cycle, on the frame where state time crosses its Time;
			// entries at time 0 or beyond 10 seconds never fire.
			if (lastTime <= backAndForthPositions[i].Time && stateTime > backAndForthPositions[i].Time)
			{
				ShootTentacle(backAndForthPositions[i]);
			}
		}
	}

	void BackAndForthExit()
	{
		InPitstopForceField.gameObject.SetActive(true);
	}

	void ShootTentacle(LemmyTentacleMovementEntry entry)
	{
		MessageSystem.Send(new ShootTentaclesAtTransforms(entry.Positions));
	}
}

[System.Serializable]
public class LemmyTentacleMovementEntry
{
	public Transform[] Positions;
	
	public float Time;
}
