/*
 * Holds EnemyDeath, which carries the BaseEnemy it reports, set by its constructor.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct EnemyMessages
	{
		public struct EnemyDeath : Message
		{
			public readonly BaseEnemy Enemy;

			public EnemyDeath(BaseEnemy enemy)
			{
				Enemy = enemy;
			}
		}
	}
}
