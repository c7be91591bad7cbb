using Assets.Code.Tentacles2Touch.Core;
using UnityEngine;

public class ChunkGeometryAlongPath : MonoBehaviour, IPreBuildOptimizable
{
    public CurveNodePath Path;

    /// <summary>
    /// Upper bound on vertices for each chunk pack.
    /// </summary>
    public int MaxVertsPerChunkpack = 25000;

    public void OnPreBuildOptimize()
    {
    }
}
