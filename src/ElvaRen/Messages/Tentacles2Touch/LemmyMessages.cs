/*
 * Declares the messages about Lemmy: spawning, damage, health, death and revive, eye grabbing and
 * chewing, gear changes, invincibility and tentacle shots. Each is a struct implementing Message,
 * with readonly fields set once in its constructor, so a receiver cannot change a payload. The
 * structs without fields only signal that something happened. MusicAndSFXHandler registers for
 * LemmySpawned and picks a random music track when it arrives.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.Messages.Tentacles2Touch
{
	/// <summary>
	/// LemmyMessages has no members of its own and only groups the nested message types under one
	/// name.
	/// </summary>
	public struct LemmyMessages
	{
		public struct AddLemmyDamageFilter : Message
		{
			public readonly LemmyDamageFilter DamageFilter;

			public AddLemmyDamageFilter(LemmyDamageFilter damageFilter)
			{
				DamageFilter = damageFilter;
			}
		}

		public struct BeforeLemmySpawned : Message
		{
		}

		public struct ChewedEye : Message
		{
			public readonly EnemyEye Eye;

			public ChewedEye(EnemyEye eye)
			{
				Eye = eye;
			}
		}

		public struct ClawShoot : Message
		{
			public readonly EnemyEye Eye;

			public ClawShoot(EnemyEye eye)
			{
				Eye = eye;
			}
		}

		public struct EnableGodMode : Message
		{
		}

		/// <summary>
		/// Either item may be null: nothing was equipped before, or nothing is now.
		/// </summary>
		public struct EquippedGearChanged : Message
		{
			public readonly ItemTypeGear OldItem;
			public readonly ItemTypeGear NewItem;

			public EquippedGearChanged(ItemTypeGear oldItem, ItemTypeGear newItem)
			{
				OldItem = oldItem;
				NewItem = newItem;
			}
		}

		public struct GrabbedEye : Message
		{
			public readonly EnemyEye Eye;

			public GrabbedEye(EnemyEye eye)
			{
				Eye = eye;
			}
		}

		public struct KillLemmy : Message
		{
		}

		public struct LemmyDamage : Message
		{
			public readonly DamageData Damage;

			/// <summary>
			/// The DamageData is taken by ref but only read: the constructor assigns it to the
			/// readonly field and writes nothing back to the caller's variable.
			/// </summary>
			public LemmyDamage(ref DamageData damage)
			{
				Damage = damage;
			}
		}

		public struct LemmyDeath : Message
		{
		}

		public struct LemmyFullHeart : Message
		{
			public readonly float Health;

			public LemmyFullHeart(float health)
			{
				Health = health;
			}
		}

		public struct LemmyHealthChange : Message
		{
			public readonly float Health;

			public LemmyHealthChange(float health)
			{
				Health = health;
			}
		}

		public struct LemmyInLimbo : Message
		{
		}

		public struct LemmyRevive : Message
		{
		}

		public struct LemmySpawned : Message
		{
		}

		public struct MakeLemmyInvincible : Message
		{
			public readonly float Duration;

			public MakeLemmyInvincible(float duration)
			{
				Duration = duration;
			}
		}

		public struct MaterializeAfterRespawn : Message
		{
		}

		public struct OnLemmyShoot : Message
		{
		}

		public struct ReleaseAllTentacles : Message
		{
		}

		public struct ShootTentaclesAtTransforms : Message
		{
			/// <summary>
			/// The array reference is stored as given; readonly fixes the field to that array but
			/// does not stop its elements from being replaced.
			/// </summary>
			public readonly Transform[] Tentacles;

			public ShootTentaclesAtTransforms(Transform[] tentacles)
			{
				Tentacles = tentacles;
			}
		}

		public struct SpawnLemmyImmediate : Message
		{
			public readonly CheckPoint CheckPoint;

			public SpawnLemmyImmediate(CheckPoint checkPoint)
			{
				CheckPoint = checkPoint;
			}
		}

		public struct StartReviveSequence : Message
		{
		}

		public struct TentacleConnected : Message
		{
			public readonly Vector3 Position;

			public TentacleConnected(Vector3 position)
			{
				Position = position;
			}
		}
	}
}
