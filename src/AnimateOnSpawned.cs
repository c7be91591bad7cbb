using UnityEngine;

public class AnimateOnSpawned : MonoBehaviour
{
    public Animation animation;

    /// <summary>
    /// Delay in seconds before playing the animation after it was spawned.
    /// </summary>
    public float delay;

    /// <summary>
    /// The time since spawn.
    /// </summary>
    private float timeSinceSpawn;

    private bool isDelayed;

    void OnSpawned()
    {
        // Stopping first restarts a pooled instance from the beginning instead of continuing an
        // earlier play.
        animation.Stop();
        if (delay <= 0)
        {
            animation.Play();
        }
        else
        {
            timeSinceSpawn = 0;
            isDelayed = true;
        }
    }

    void Update()
    {
        if (isDelayed)
        {
            timeSinceSpawn += Time.deltaTime;

            // With delay 0.5 s and 0.016 s frames, playback starts on the 32nd frame, once the
            // total exceeds the delay.
            if (timeSinceSpawn > delay)
            {
                animation.Play();
                isDelayed = false;
            }
        }
        else if (!animation.isPlaying)
        {
            PoolManager.generalPool.Despawn(transform);
        }
    }
}
