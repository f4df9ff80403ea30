using System.Collections.Generic;
using System.Globalization;
using ZenreVex.Config;
using ZenreVex.Helpers;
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
		/// A null filter counts both lists but returns 0 if either list is null, whereas a set
		/// filter counts only its own list.
		/// </summary>
		public int BaseFilterHandsCount
		{
			get
			{
				if (IsRaiseFilter == null)
				{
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

		/// <summary>
		/// Rounded cells show "∞" from 1000 up, and unrounded cells from 10000 up, so the text
		/// stays short.
		/// </summary>
		private string GetCellString(int count, bool rounded)
		{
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
		/// Call hands are yielded before raise hands, and a null list is skipped.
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
