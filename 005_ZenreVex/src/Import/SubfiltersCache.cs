/*
 * Answers questions about subfilter relations between filters. GetFilterIndex maps each Filter to
 * a position. Pair questions read matrix cell [row of filter1][column of filter2], and count
 * questions read per-filter arrays.
 */
using System.Collections.Generic;
using ZenreVex.Model;
using JetBrains.Annotations;

namespace ZenreVex.Import
{
	public class SubfiltersCache
	{
		private readonly Dictionary<Filter, int> _filterIndexes;
		private readonly bool[][] _subfilterMatrix = null;
		private readonly bool[][] _subfilterRequireHitCaseMatrix = null;
		private readonly int[] _childFiltersCount;
		private readonly int[] _parentFiltersCount;

		private int GetFilterIndex(Filter filter)
		{
			// A filter that has no index throws KeyNotFoundException.
			return _filterIndexes[filter];
		}

		public bool IsSubFilter(Filter filter1, Filter filter2)
		{
			// The argument order matters: filter1 selects the row and filter2 the column, and the
			// relation need not be symmetric.
			return _subfilterMatrix[GetFilterIndex(filter1)][GetFilterIndex(filter2)];
		}

		public bool RequiresHitCase(Filter filter1, Filter filter2)
		{
			return _subfilterRequireHitCaseMatrix[GetFilterIndex(filter1)][GetFilterIndex(filter2)];
		}

		public bool IsSubFilter(Filter filter1, Filter filter2, out bool requiresHitCase)
		{
			var index1 = GetFilterIndex(filter1);
			var index2 = GetFilterIndex(filter2);
			var result = _subfilterMatrix[index1][index2];

			// The hit-case flag is only reported when the pair is a subfilter pair, so it is false
			// whenever the method returns false.
			requiresHitCase = result && _subfilterRequireHitCaseMatrix[index1][index2];
			return result;
		}

		public int ParentFiltersCount(Filter filter)
		{
			return _parentFiltersCount[GetFilterIndex(filter)];
		}

		public int ChildFiltersCount(Filter filter)
		{
			return _childFiltersCount[GetFilterIndex(filter)];
		}
	}
}
