using UnityEngine;

/// <summary>
/// A kind of enemy: challenges and achievements name it, spawners instantiate its prefab.
/// </summary>
public class EnemyType : ScriptableObject
{
	public BaseEnemy enemyPrefab;
}
