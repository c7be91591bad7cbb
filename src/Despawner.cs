using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Framework;


/// <summary>
/// Despawns the attached object in the pool manager before Lemmy is spawned
/// </summary>
public class Despawner : MonoBehaviour
{
    /// <summary>
    /// When false, nothing is registered and the object stays through respawns.
    /// </summary>
    public bool despawnBeforeLemmySpawned = true;

	// Use this for initialization
	void Start () {
        if (despawnBeforeLemmySpawned)
        {
            MessageSystem.Register<BeforeLemmySpawned>(BeforeLemmySpawned, gameObject);
        }        
	}
    void OnDestroy()
    {
        MessageSystem.UnRegister<BeforeLemmySpawned>(BeforeLemmySpawned);
    }

    private void BeforeLemmySpawned(BeforeLemmySpawned message)
    {
        // Returns the object to the general pool, so it must have been spawned from that pool.
        PoolManager.generalPool.Despawn(transform);
    }
}
