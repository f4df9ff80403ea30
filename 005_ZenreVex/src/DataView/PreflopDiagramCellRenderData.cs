/*
 * Holds what is needed to draw and export one cell of the 13 by 13 preflop grid. That covers its
 * raise and call hand ids, colours, count labels and font size. The constructor derives row and
 * column from the cell number and decides whether the cell is split, raise-only or call-only. It
 * picks colours from the configured ranges, with fixed fallbacks. The stored raise filter decides
 * which list BaseFilterHandsCount counts.
 */
using System.Collections.Generic;
using System.Globalization;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PreflopDiagramCellRenderData
	{
		private readonly bool? isRaiseFilter;

		private const string raiseHandsTextColor = "White";

		private const string callHandsTextColor = "White";

		public List<int> RaiseHands;
		public List<int> CallHands;
		public NicknameRoom Player;

		public bool IsDoubleCell;
		public bool IsRaiseOnlyCell;
		public bool IsCallOnlyCell;

		public string CallColor;
		public string RaiseColor;

		public string CallHandsCountString;
		public string RaiseHandsCountString;

		public string CallHandsCountBrush;
		public string RaiseHandsCountBrush;

		public double RaiseHandsCountFontSize;
		public double CallHandsCountFontSize;

		public int Column;
		public int Row;
		public int CellNmb
		{
			get { return PreflopDiagramHelper.GetCellNmb(Row, Column); }
		}

		public PreflopDiagramSize Size;
		public double CellEdge;

		public bool? IsRaiseFilter
		{
			get { return isRaiseFilter; }
		}

		public bool HasDataToExport;

		/// <summary>
		/// Cell cellNmb with the raise and call hands found in it. raiseValue and callValue (0 to
		/// 100) pick the colours from the configured colour ranges; a cell holding both kinds in a
		/// double diagram is drawn split.
		/// </summary>
		public PreflopDiagramCellRenderData(byte cellNmb, List<int> raiseHands, List<int> callHands, double raiseValue, double callValue,
			bool? isRaiseFilter, NicknameRoom player, bool isDoubleDiagram, PreflopDiagramSize size, ConfigPreflopDiagram config)
		{
			this.isRaiseFilter = isRaiseFilter;
			RaiseHands = raiseHands;
			CallHands = callHands;
			Player = player;
			Size = size;
			CellEdge = size.Edge / 13d;
			// Cell numbers run row by row. For example, 27 gives row 2, column 1.
			Row = cellNmb / 13;
			Column = cellNmb % 13;

			var raiseCount = raiseHands?.Count ?? 0;
			var callCount = callHands?.Count ?? 0;
			// A cell with both kinds outside a double diagram becomes raise-only when the filter
			// is true, and call-only otherwise. A cell with neither kind gets no flag.
			IsDoubleCell = isDoubleDiagram && raiseCount > 0 && callCount > 0;
			IsRaiseOnlyCell = raiseCount > 0 && !IsDoubleCell && (callCount == 0 || isRaiseFilter == true);
			IsCallOnlyCell = callCount > 0 && !IsDoubleCell && !IsRaiseOnlyCell;

			// The fixed colours apply whenever GetColor yields null for the value.
			RaiseColor = ColorRangesHelper.GetColor(config.RaiseColorRanges, raiseValue) ?? "#e53e3e";
			CallColor = ColorRangesHelper.GetColor(config.CallColorRanges, callValue) ?? "#3c9ff4";

			// Large diagrams show exact counts up to 9999; smaller ones round at 1000.
			var rounded = size.Edge < 390;
			RaiseHandsCountString = GetCellString(raiseCount, rounded);
			CallHandsCountString = GetCellString(callCount, rounded);
			RaiseHandsCountBrush = raiseHandsTextColor;
			CallHandsCountBrush = callHandsTextColor;

			// A positive reduced size wins. Otherwise the font size is 35% of the cell edge, so a
			// 390 edge gives cells of 30 and a font size of 10.5.
			var fontSize = size.HandsCountFontSizeReduced > 0 ? size.HandsCountFontSizeReduced : CellEdge * 0.35;
			RaiseHandsCountFontSize = fontSize;
			CallHandsCountFontSize = fontSize;

			// True when either list holds at least one hand.
			HasDataToExport = raiseCount > 0 || callCount > 0;
		}

		public int BaseFilterHandsCount
		{
			get
			{
				if (IsRaiseFilter == null)
				{
					// With no filter, both lists must be non-null. If either is null the result is
					// 0, even when the other holds hands.
					if (RaiseHands != null && CallHands != null)
						return RaiseHands.Count + CallHands.Count;
					else
						return 0;
				}
				else if (IsRaiseFilter.Value)
				{
					if (RaiseHands != null)
						return RaiseHands.Count;
					else
						return 0;
				}
				else
				{
					if (CallHands != null)
						return CallHands.Count;
					else
						return 0;
				}
			}
		}

		private string GetCellString(int count, bool rounded)
		{
			// In rounded mode 999 prints as "999" and 1000 as the infinity sign. Otherwise the
			// cut-off is 10000.
			if (rounded)
			{
				if (count < 1000)
					return count.ToString(CultureInfo.InvariantCulture);

				return "∞"; //infinity
			}

			if (count < 10000)
				return count.ToString(CultureInfo.InvariantCulture);

			return "∞"; //infinity
		}

		/// <summary>
		/// Yields call hands before raise hands, lazily, and skips a null list.
		/// </summary>
		public IEnumerable<int> GetAllHandsIds()
		{
			if (CallHands != null)
			{
				foreach (int handId in CallHands)
					yield return handId;
			}

			if (RaiseHands != null)
			{
				foreach (int handId in RaiseHands)
					yield return handId;
			}
		}
	}
}
