/*
 * Sorts filters using counts from SubfiltersCache. Filters with fewer parent filters come first,
 * and ties go to the filter with more child filters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Model;

namespace ZenreVex.Import
{
	public class SubfilterComparer : IComparer<Filter>
	{
		private readonly SubfiltersCache _subfilterCache;

		//return -1 if x < y
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(Filter x, Filter y)
		{
			var xParentFilterCount = 0;
			var yParentFilterCount = 0;
			// Null filters throw instead of being sorted.
			if (x == null) throw new ArgumentNullException(nameof(x));
			if (y == null) throw new ArgumentNullException(nameof(y));

			xParentFilterCount = _subfilterCache.ParentFiltersCount(x);
			yParentFilterCount = _subfilterCache.ParentFiltersCount(y);
			var result = xParentFilterCount.CompareTo(yParentFilterCount);
			if (result != 0)
				return result;

			// y and x are swapped here, so the order is descending. For example, with equal parent
			// counts, x with 3 children and y with 1 gives 1.CompareTo(3) = -1, and x sorts first.
			return _subfilterCache.ChildFiltersCount(y).CompareTo(_subfilterCache.ChildFiltersCount(x));
		}
	}
}
