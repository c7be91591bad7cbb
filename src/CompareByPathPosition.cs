/*
 * Orders GeometryChunks by ascending pathPosition for Array.Sort, returning the sign of the
 * difference, with equal positions as ties.
 */
using System.Collections.Generic;

public class CompareByPathPosition : IComparer<GeometryChunk>
{
    public int Compare(GeometryChunk chunkA, GeometryChunk chunkB)
    {
        var difference = chunkA.pathPosition - chunkB.pathPosition;
        if (difference == 0.0f)
        {
            return 0;
        }
        else if (difference < 0.0f)
        {
            return -1;
        }
        return 1;
    }
}
