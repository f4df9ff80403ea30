/*
 * Shows one rounded percentage for how the two blinds of the current hand together answer a steal,
 * by folding, calling or raising, built from each blind player's own statistics. Update finds both
 * blind players and takes each one's statistics from the shown player's data or from the PsdCache.
 * It picks the stat for the cell's action type and combines the two values through CalculateFold,
 * CalculateCall or CalculateRaise. The text and the smaller opportunity count are stored in public
 * fields that GetRootView later renders, so Update must run before GetRootView for the view to
 * show fresh values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public partial class BlindsToStealBbSbViewLogical : FrameworkElementLogical
	{
		/// <summary>
		/// Source of statistics for a blind player who is not the player in m_Data; it is fetched
		/// once from Workflow in the constructor.
		/// </summary>
		private PsdCache m_PsdCache;

		public FontOptions Font;
		public FontOptions VsHeroFont;
		/// <summary>
		/// Stays "--" until an Update produces a value. Update leaves it untouched when a blind
		/// seat is empty or a stat is missing.
		/// </summary>
		public string StatValueString;
		public bool ShowOpportunities;
		/// <summary>
		/// The smaller of the two blinds' opportunity counts for the stat. It is only assigned when
		/// a value was computed.
		/// </summary>
		public int Opportunities;
		public FontOptions OpportunitiesFontOptions;
		public bool ShowVsHeroStatValue;
		public bool SubstituteByVsHero;
		public bool ShowVsHeroOpportunities;
		public string StatValueStringVsHero;
		public int OpportunitiesVsHero;

		private StatisticsViewData m_Data;
		private StatisticsViewContext m_Context;

		private double Opacity;

		private double FontOpacity;

		/// <summary>
		/// Runs a first Update at once, so construction throws when data.CurrentHand is null.
		/// </summary>
		public BlindsToStealBbSbViewLogical(BlindsVsStealCellContent cellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			m_PsdCache = Workflow.Get<PsdCache>();
			m_Data = data;
			m_Context = context;
			Font = (cellContent.FontOptions ?? FontOptions.Default).Clone();
			Opacity = 1;
			FontOpacity = 1;
			StatValueString = "--";
			Update(cellContent, data, context);
		}

		/// <summary>
		/// Chance in percent that both blinds fold to a steal: the BB fold times the SB fold.
		/// </summary>
		private static double? CalculateFold(double? bbFold, double? sbFold)
		{
			// Example: a BB fold of 60 and an SB fold of 50 give 60 * 50 / 100 = 30.
			if (bbFold == null || sbFold == null)
				return null;

			return bbFold.Value * sbFold.Value / 100.0;
		}

		/// <summary>
		/// Chance in percent that the steal is called: the SB calls, or the SB folds and the BB
		/// calls. A blind's call chance is its call stat scaled to the hands it does not fold.
		/// </summary>
		private static double? CalculateCall(double? bbFoldToSteal, double? sbFoldToSteal, double? bbCall, double? sbCall)
		{
			// The fold-to-steal inputs may be null; only the two call stats are required.
			if (bbCall == null || sbCall == null)
				return null;

			// Without an SB fold stat, every non-call counts as a fold. For example, an SB call of
			// 20 gives sbFolds = 0.8.
			var sbFolds = (sbFoldToSteal ?? 100 - sbCall.Value) / 100.0;
			// Caps the BB call share at the hands the BB does not fold. For example, a BB call of
			// 30 with a BB fold of 50 gives min(0.3, 0.5) = 0.3.
			var bbCalls = bbFoldToSteal.HasValue ? System.Math.Min(bbCall.Value / 100.0, 1 - bbFoldToSteal.Value / 100.0) : bbCall.Value / 100.0;
			// With an SB call of 20, an SB fold of 70 and the BB figures above: (0.2 + 0.7 * 0.3)
			// * 100 = 41.
			return (sbCall.Value / 100.0 + sbFolds * bbCalls) * 100.0;
		}

		/// <summary>
		/// Chance in percent that at least one blind re-raises the steal.
		/// </summary>
		private static double? CalculateRaise(double? bbRaise, double? sbRaise)
		{
			if (bbRaise == null || sbRaise == null)
				return null;

			// Example: raises of 10 and 20 give (1 - 0.9 * 0.8) * 100 = 28.
			return (1 - (1 - bbRaise.Value / 100.0) * (1 - sbRaise.Value / 100.0)) * 100.0;
		}

		/// <summary>
		/// The value, followed by the smaller blind sample when it is small enough to show.
		/// </summary>
		public override FrameworkElement GetRootView()
		{
			var view = new TextBlock { Text = StatValueString, Opacity = Opacity }.WithFontOptions(Font);
			// The count is appended only when it is enabled and has its own font options set.
			if (ShowOpportunities && OpportunitiesFontOptions != null)
				view.Inlines.Add(new System.Windows.Documents.Run(Opportunities.ToString(System.Globalization.CultureInfo.InvariantCulture)).WithFontOptions(OpportunitiesFontOptions));
			return SetProperties(view);
		}

		public void Update(BlindsVsStealCellContent cellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			// Every lookup below reads the hand's players and room, so a missing hand stops the
			// update with an exception.
			if (data.CurrentHand == null)
			{
				throw new InvalidOperationException("CurrentHand can't be null");
			}

			NicknameRoom? sb = data.CurrentHand.FindPlayer(Positions.SB)?.Nickname.ToNicknameRoom(data.CurrentHand.Room);

			NicknameRoom? bb = data.CurrentHand.FindPlayer(Positions.BB)?.Nickname.ToNicknameRoom(data.CurrentHand.Room);

			// An empty blind seat leaves the earlier text and count in place.
			if (sb == null || bb == null)
				return;

			// When a blind is the player this view is built for, it reuses data.Psd instead of
			// going to the cache.
			PlayerStatisticsData sbPsd = object.Equals(sb.Value, data.Player) ? data.Psd : m_PsdCache.GetPsd(sb.Value);
			PlayerStatisticsData bbPsd = object.Equals(bb.Value, data.Player) ? data.Psd : m_PsdCache.GetPsd(bb.Value);

			DataModel.StatData sbPsdStat = sbPsd.GetGameTypeData(data.GameTypeOption.Id).GetRequiredStatData(RequiredStatsHelper.GetBlindsVsStealSbStat(cellContent.ActionType));
			DataModel.StatData bbPsdStat = bbPsd.GetGameTypeData(data.GameTypeOption.Id).GetRequiredStatData(RequiredStatsHelper.GetBlindsVsStealBbStat(cellContent.ActionType));

			DataModel.GameTypeStatData sbPsdGameTypeData = sbPsd.GetGameTypeData(data.GameTypeOption.Id);
			DataModel.GameTypeStatData bbPsdGameTypeData = bbPsd.GetGameTypeData(data.GameTypeOption.Id);

			double? value = null;

			switch (cellContent.ActionType)
			{
				case ActionTypes.Fold:
					value = CalculateFold(bbPsdStat?.StatValue?.Value, sbPsdStat?.StatValue?.Value);
					break;
				case ActionTypes.Call:
					// A call needs each blind's fold-to-steal-versus-button stat on top of its
					// call stat, to scale the BB call.
					value = CalculateCall(bbPsdGameTypeData?.GetRequiredStatData(RequiredStats.FoldToStealBBvsBTN)?.StatValue?.Value,
						sbPsdGameTypeData?.GetRequiredStatData(RequiredStats.FoldToStealSBvsBTN)?.StatValue?.Value,
						bbPsdStat?.StatValue?.Value,
						sbPsdStat?.StatValue?.Value);
					break;
				case ActionTypes.Raise:
					value = CalculateRaise(bbPsdStat?.StatValue?.Value, sbPsdStat?.StatValue?.Value);
					break;
			}

			if(value != null)
			{
				// Neither stat can be null here: each calculation returns null when its BB or SB
				// stat value is missing.
				Opportunities = Math.Min(sbPsdStat.Opportunities, bbPsdStat.Opportunities);
				// Math.Round uses round-half-to-even by default, so 28.5 shows as 28 and 41.5 as
				// 42.
				StatValueString = Math.Round(value.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
