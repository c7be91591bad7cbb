/*
 * Pickup that starts flying the moment it is spawned. It bursts outward along a random direction
 * before curving into Lemmy, and then returns itself to the pool.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

public class SpawnedPickup : BasePickup
{
		private Vector3 explodeDir;

		[SerializeField] private SpawnedPickupData	spawnedData;

		protected override void OnSpawned()
		{
				base.OnSpawned();
				// A unit vector plus a point inside the unit sphere, so the burst direction has a
				// length from 0 to 2.
				explodeDir = Random.onUnitSphere + Random.insideUnitSphere;
				FlyToLemmy(Random.Range(spawnedData.DurationMin, spawnedData.DurationMax));
		}

		protected override void UpdateFlyToLemmy(float deltaTime)
		{
				toLemmyProgress += deltaTime / flyDuration;

				Vector3 offset = Vector3.zero;
				if (toLemmyProgress < spawnedData.ExplodeCurve[spawnedData.ExplodeCurve.length - 1].time)
				{
						var explodeT = spawnedData.ExplodeCurve.Evaluate(toLemmyProgress);
						offset = explodeDir * explodeT;
				}

				// Progress is passed through ToLemmyCurveCurve before blending, and the burst
				// offset applies only until the explode curve's last key.
				transform.position = Vector3.Lerp(flyStartPosition, Lemmy.Instance.transform.position, spawnedData.ToLemmyCurveCurve.Evaluate(toLemmyProgress)) + offset;

				if (toLemmyProgress >= 1.0f)
				{
						DoPickup();
				}
		}

		protected override void DoPickup()
		{
				base.DoPickup();
				PoolManager.generalPool.Despawn(transform);

				// Clears the flight flags once the instance is back in the pool.
				Reset();
		}

		private void Reset()
		{
				isFlyingToLemmy = false;
				toLemmyProgress = 0;
		}
}
