/*
 * Orders framing targets by screenWeight from highest to lowest, e.g. 200 before 100; equal
 * weights compare as 0.
 */
using System.Collections;
using System.Collections.Generic;

public sealed class FramingWeightSorter : IComparer<framingParams_t>
{
	public FramingWeightSorter()
	{
	}

	public int Compare(framingParams_t a, framingParams_t b)
	{
		if (a.screenWeight > b.screenWeight)
		{
			return -1;
		}
		return a.screenWeight < b.screenWeight ? 1 : 0;
	}
}
