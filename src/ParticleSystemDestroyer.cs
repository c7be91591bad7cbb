/*
 * Destroys a particle effect's GameObject once none of its child particle systems is alive.
 * Emission is cut first, either when lifeTime passes cutEmissionTime or when the followed
 * transform disappears. Any of these conditions sets isWaitingToDestroy, after which
 * CheckForDestroy polls every frame.
 */
using UnityEngine;

public class ParticleSystemDestroyer : MonoBehaviour
{
	public StickToTransform stickToTransform;

	/// <summary>
	/// With the default of -1, the check in Update passes on the first frame, so emission is cut at
	/// once. A value of 2 lets the effect emit for 2 seconds of scaled time.
	/// </summary>
	public float cutEmissionTime = -1f;

	private bool isWaitingToDestroy;

	private ParticleSystem[] particleSystems;

	private float lifeTime;

	private void Start()
	{
		this.lifeTime = 0f;
		this.particleSystems = base.GetComponentsInChildren<ParticleSystem>();
	}

	private void OnSpawn()
	{
		this.lifeTime = 0f;
	}

	private void Update()
	{
		this.lifeTime += Time.deltaTime;
		if (this.lifeTime >= this.cutEmissionTime)
		{
			this.CutEmission();
			this.isWaitingToDestroy = true;
		}
		if (this.stickToTransform != null)
		{
			if (!this.stickToTransform.stickTo)
			{
				this.CutEmission();
				UnityEngine.Object.Destroy(this.stickToTransform);
				this.isWaitingToDestroy = true;
			}
		}
		else
		{
			// Without a followed transform, the object simply waits for its particles to die.
			this.isWaitingToDestroy = true;
		}
		if (this.isWaitingToDestroy)
		{
			this.CheckForDestroy();
		}
	}

	private void CheckForDestroy()
	{
		bool anyAlive = false;
		for (int i = 0; i < this.particleSystems.Length; i++)
		{
			if (this.particleSystems[i].IsAlive(true))
			{
				anyAlive = true;
			}
		}
		if (!anyAlive)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void CutEmission()
	{
		// Filled here because DestroyWhenDoneAndCutEmission calls this right after AddComponent,
		// before Start has run.
		if (this.particleSystems == null)
		{
			this.particleSystems = base.GetComponentsInChildren<ParticleSystem>();
		}
		for (int i = 0; i < this.particleSystems.Length; i++)
		{
			this.particleSystems[i].Stop(true);
		}
	}

	public static void DestroyWhenDone(GameObject gameObject)
	{
		gameObject.AddComponent<ParticleSystemDestroyer>();
	}

	public static void DestroyWhenDoneAndCutEmission(GameObject gameObject)
	{
		ParticleSystemDestroyer particleSystemDestroyer = gameObject.AddComponent<ParticleSystemDestroyer>();
		particleSystemDestroyer.CutEmission();
	}

	public static void StickToTransformAndCutWhenDestroyed(GameObject gameObject, Transform stickTo)
	{
		ParticleSystemDestroyer particleSystemDestroyer = gameObject.GetComponent<ParticleSystemDestroyer>();
		if (particleSystemDestroyer == null)
		{
			particleSystemDestroyer = gameObject.AddComponent<ParticleSystemDestroyer>();
		}
		particleSystemDestroyer.stickToTransform = StickToTransform.StickTo(gameObject, stickTo);
	}
}
