/*
 * Spawns a pooled particle effect for each object carrying SmartParticleDisabler, and on despawn
 * or destroy passes it to the pool's ListenForEmitDespawn and stops it. A batcher's LateUpdate
 * calls BatchLateUpdate on each batched entry, which copies the owner's position and rotation onto
 * the effect when StickToTransform is set.
 */
using UnityEngine;

namespace ElvaRen.Framework {
	public class SmartParticleDisabledBatcher : BatchUpdater<SmartParticleDisabledBatcher, SmartParticleDisabler>
	{
		public SmartParticleDisabledBatcher()
		{
			
		}

		public void LateUpdate()
		{
			count = batched.Count;
			for (i = 0; i < count; i++)
			{
				batched[i].BatchLateUpdate();
			}
		}
	}
	
	public class SmartParticleDisabler : BatchedBehavior<SmartParticleDisabledBatcher, SmartParticleDisabler>
	{
		public ParticleSystem PrefabSpawned;
		ParticleSystem instance;
		PrefabPool prefabPool;
		public bool StickToTransform = false;
		/// <summary>
		/// Set when OnSpawned has spawned the effect, so Start, if it runs afterwards, does not
		/// spawn a second one.
		/// </summary>
		bool isFromPooledTransform = false;

		protected override void OnEnable ()
		{
			base.OnEnable ();

		}
		protected override void OnDisable ()
		{
			base.OnDisable ();
		}

		void Start()
		{
			if (!isFromPooledTransform) {
				instance = PoolManager.generalPool.Spawn(PrefabSpawned, transform.position, transform.rotation, false, out prefabPool);
			}
		}

		void OnSpawned()
		{
			instance = PoolManager.generalPool.Spawn(PrefabSpawned, transform.position, transform.rotation, false, out prefabPool);
			isFromPooledTransform = true;
		}

		void OnDespawned()
		{
			if (instance != null)
			{
				// The reference is cleared after release so OnDestroy does not hand the same
				// effect to the pool a second time.
				PoolManager.generalPool.ListenForEmitDespawn(instance, prefabPool );
				instance.Stop();
				instance = null;
			}
		}

		 protected override void OnDestroy()
		{
			base.OnDestroy();
			if (instance != null)
			{
				PoolManager.generalPool.ListenForEmitDespawn(instance, prefabPool );
				instance.Stop();
				instance = null;
			}
		}

		public void BatchLateUpdate()
		{
			if (StickToTransform)
			{
				instance.transform.position = transform.position;
				instance.transform.rotation = transform.rotation;
			}
		}
	}
}
