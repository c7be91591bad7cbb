using ElvaRen.Framework;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.InGameInfo;

/// <summary>
/// Follows a challenge that a level started until it is completed: the in-game info queue shows it
/// as the current challenge when the flow starts, and the flow ends with the challenge.
/// </summary>
public class ChallengeCompletedFlow : MonoBehaviour
{
	private BaseChallenge challenge;

	public static ChallengeCompletedFlow Create(Transform parent, BaseChallenge challenge)
	{
		ChallengeCompletedFlow flow = new GameObject("ChallengeCompletedFlow").AddComponent<ChallengeCompletedFlow>();
		flow.transform.parent = parent;
		flow.challenge = challenge;
		return flow;
	}

	private void Start()
	{
		MessageSystem.Send(new CurrentChallengeInfo(challenge));
	}

	private void Update()
	{
		if (challenge == null || challenge.IsCompleted)
		{
			Destroy(gameObject);
		}
	}
}
