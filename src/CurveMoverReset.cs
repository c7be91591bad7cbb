/*
 * Restarts the CurveMover on this object every time a LemmySpawned message arrives. Start
 * registers the handler and OnDestroy unregisters it.
 */
using Assets.Code.Tentacles2Touch.Core;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;

[RequireComponent(typeof(CurveMover))]
public class CurveMoverReset : MonoBehaviour
{
	private CurveMover mover;

	// Use this for initialization
	private void Start ()
	{
		mover = GetComponent<CurveMover>();

        MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
	}

    void OnDestroy()
    {
        MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
    }

    private void LemmySpawned(LemmySpawned message)
    {
        mover.Restart();
    }

}
