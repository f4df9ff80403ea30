/*
 * Holds a fixed catalogue of preflop diagram sizes, each pairing an edge length with display flags
 * such as grid lines, card markers, cell abbreviations and hand counts, and answers lookups over
 * it. The static constructor fills the shared list and then orders it by Edge, so list position
 * follows ascending edge. GetMinSize and the next/previous stepping methods depend on that order.
 * Sizes are found by Id, by an edge matched within 1E-06, or by the nearest edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
  public static class PreflopDiagramAllowedSizes
  {
    /// <summary>
    /// Shared list that the lookups below index directly; its order by Edge is what makes index 0
    /// the smallest and index neighbours the adjacent sizes.
    /// </summary>
    public static List<PreflopDiagramSize> Sizes;

    [MethodImpl(MethodImplOptions.NoInlining)]
	static PreflopDiagramAllowedSizes()
	{
		// Ids do not follow edge order: Id 8 (edge 78) sits between Id 2 (52) and Id 3 (104).
		Sizes = new List<PreflopDiagramSize>
		{
			new PreflopDiagramSize { Id = 1, Edge = 26.0, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false },
			new PreflopDiagramSize { Id = 2, Edge = 52.0, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false },
			new PreflopDiagramSize { Id = 8, Edge = 78.0, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false, CornerRadius = 4.0 },
			new PreflopDiagramSize { Id = 3, Edge = 104.0, ShowCardMarkers = true, ShowGridLines = true },
			new PreflopDiagramSize { Id = 4, Edge = 156.0, ShowCardMarkers = true, ShowGridLines = false },
			new PreflopDiagramSize { Id = 5, Edge = 208.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 9.0 },
			new PreflopDiagramSize { Id = 6, Edge = 312.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 14.0, CornerRadius = 3.0 },
			new PreflopDiagramSize { Id = 7, Edge = 390.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 14.0, AbbreviationFontWeight = FontWeights.SemiBold, ShowHandsCounts = true, CornerRadius = 4.0 },
			new PreflopDiagramSize { Id = 9, Edge = 468.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 19.0, AbbreviationFontWeight = FontWeights.SemiBold, HandsCountFontSizeReduced = 12.0, ShowHandsCounts = true, CornerRadius = 5.0 }
		};
		Sizes.SortBy((PreflopDiagramSize x) => x.Edge);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public static PreflopDiagramSize GetPreflopDiagramSize(int id)
	{
		// Returns null when no entry has the given Id.
		return Sizes.FirstOrDefault((PreflopDiagramSize x) => x.Id == id);
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static PreflopDiagramSize GetMaxSize()
	{
		return Sizes.WithMaxValue((PreflopDiagramSize x) => x.Edge);
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static PreflopDiagramSize GetMinSize()
	{
		// Relies on the sort in the constructor, so this is the 26.0 edge; an empty list would
		// throw here.
		return Sizes[0];
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static PreflopDiagramSize GetNextSizeByEdge(double edge)
	{
		// FindIndex gives -1 for an unmatched edge, so num becomes 0 and the smallest size is
		// returned; for 104 it finds index 3 and returns the 156 entry, and for 468 it reaches
		// Count and falls through to null.
		int num = Sizes.FindIndex((PreflopDiagramSize x) => x.Edge.IsAlmostEqual(edge, 1E-06)) + 1;
		if (num < Sizes.Count)
		{
			return Sizes[num];
		}
		return null;
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static PreflopDiagramSize GetPreviosSizeByEdge(double edge)
	{
		// An unmatched edge gives -2 and the smallest edge gives -1, and both return null; for 104
		// it returns the 78 entry.
		int num = Sizes.FindIndex((PreflopDiagramSize x) => x.Edge.IsAlmostEqual(edge, 1E-06)) - 1;
		if (num >= 0)
		{
			return Sizes[num];
		}
		return null;
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static PreflopDiagramSize GetNearestSize(double edge)
	{
		// Picks the entry with the smallest absolute difference, so an edge of 100 maps to 104 and
		// 300 maps to 312.
		return Sizes.WithMinValue((PreflopDiagramSize x) => Math.Abs(edge - x.Edge));
	}

  }
}
