/*
 * Singleton, created from a resources prefab, that spawns the two score pickup prefabs from the
 * general pool. Awake moves it to the permanent framework folder and records the popping prefab's
 * expirationTime as the default lifetime.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Tentacles2Touch
{
	public class PickupSpawningHandler : MonoRSCSingleton<PickupSpawningHandler, PickupSpawningHandler.Creator>
	{
		[SerializeField] private BasePickup flyToLemmyPickup;

		[SerializeField] private PoppingPickup popInSectionPickup;

		private float defaultExpirationTime;
		
		#region RSC
		public struct Creator : ElvaRen.Framework.SingletonCreator
		{
			string ElvaRen.Framework.SingletonCreator.ResourcePath
			{
				get
				{
					return "Gameplay/RSC_PickupSpawningHandler";
				}
			}
		}
		#endregion

		protected override void Awake()
		{
			base.Awake();
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);

			defaultExpirationTime = popInSectionPickup.expirationTime;
		}

		public static void SpawnFlyToLemmyScorePickup(Vector3 position, Quaternion rotation)
		{
			PoolManager.generalPool.Spawn(Instance.flyToLemmyPickup.transform, position, rotation);
		}

		public static void SpawnPopInSectionScorePickup(Vector3 position, Quaternion rotation, float expirationTime)
		{
			Transform spawnedPickupTransform = PoolManager.generalPool.Spawn(Instance.popInSectionPickup.transform, position, rotation);

			// Only a positive lifetime is kept, so 0 or -1 falls back to the default, and callers
			// cannot request PoppingPickup's infinite -1 lifetime through this method.
			spawnedPickupTransform.GetComponent<PoppingPickup>().expirationTime = expirationTime > 0.0f ? expirationTime : Instance.defaultExpirationTime;
		}
	}
}
