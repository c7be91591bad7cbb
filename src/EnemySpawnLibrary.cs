/*
 * An asset holding the enemy spawn entries that difficulty spawners choose from.
 */
using System;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[Serializable]
public class EnemySpawnLibrary : ScriptableObject
{
    public EnemySpawnEntry[] enemies;
}
