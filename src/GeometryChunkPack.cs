/*
 * Has no code of its own; ChunkGeometryAlongPath adds it to each combined pack it builds.
 */
using Assets.Code.Tentacles2Touch.Core;
using UnityEngine;

public class GeometryChunkPack : MonoBehaviour
{
}
