/*
 * Shows one statistics cell whose text is the result of an expression stat, found by the cell's
 * entity id and evaluated against the current game-type stat data. The constructor copies the
 * cell's alignment and calls Update. Update resets the font options, evaluates and formats the
 * value, and picks a foreground color from the cell's color ranges.
 * OnColoraDependancyFilterDataChanged later recolors the cell from a dependency stat and sets
 * RequiresUpdate. GetRootView builds the TextBlock, with the stat's name as its tooltip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView;

public class ExpressionStatCellContentViewLogical : TextBlockLogical
{
	private readonly StatCellContent<ExpressionStat> _statCell;

	private readonly StatisticsViewData _statisticsViewData;

	private readonly StatisticsViewContext _statsViewCtx;

	private double? _mostLooseValue;

	/// <summary>
	/// Set by each Update. It is null when the entity lookup fails, which leads to "--" and to the
	/// fallback tooltip.
	/// </summary>
	private ExpressionStat _expressionStat;

	public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> statCell, StatisticsViewData statisticsViewData, StatisticsViewContext statsViewCtx)
	{
		_statCell = statCell;
		_statisticsViewData = statisticsViewData;
		_statsViewCtx = statsViewCtx;
		VerticalAlignment = statCell.VerticalAlignment;
		HorizontalAlignment = statCell.HorizontalAlignment;
		Update();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnColoraDependancyFilterDataChanged()
	{
		// A missing stat data object or dependency stat passes null to the helper. A null color
		// keeps the current foreground.
		string text = ColorRangesHelper.GetColor(_statCell.ColorRanges, _statisticsViewData.GameTypeStatData?.GetStatData(_statCell.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;
		// RequiresUpdate is set only when the color really changes.
		if (text != null && text != FontOptions.Foreground)
		{
			FontOptions.Foreground = text;
			RequiresUpdate = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		// Reassigned on each call, so a color set by an earlier Update or dependency change is
		// reset first.
		FontOptions = (_statCell.FontOptions ?? ZenreVex.Common.FontOptions.Default).Clone();
		_expressionStat = _statCell.EntityId.GetEntity<ExpressionStat>();
		object obj = (_expressionStat != null) ? ExpressionHelper.TryEvaluate(_expressionStat.Expression, _statisticsViewData.GameTypeStatData) : null;
		// Shows "--" in these cases: no result or NaN, restrictions applied to a stat that depends
		// on the board or on hole cards, or a locked stat whose pack is not purchased.
		if (obj == null || double.IsNaN(Convert.ToDouble(obj, CultureInfo.InvariantCulture))
			|| (_statsViewCtx.IsRestrictionsApplied && _expressionStat != null && (_expressionStat.DependsOnBoard() || _expressionStat.DependsOnHoleCardsPs()))
			|| (_expressionStat != null && _expressionStat.IsLocked && !_statsViewCtx.IsPackPurchased(_expressionStat.PackId)))
		{
			Text = "--";
		}
		else if (double.IsInfinity(Convert.ToDouble(obj, CultureInfo.InvariantCulture)))
		{
			Text = "∞";
		}
		else
		{
			double value = Convert.ToDouble(obj, CultureInfo.InvariantCulture);
			// With the option on, a value within 1e-6 of 100, such as 99.9999995, is shown as 99.
			if (ConfigDataViewGeneral.I.Display99InsteadOf100 && global::Common.DoubleExtensions.IsAlmostEqual(value, 100.0, 1E-06))
			{
				value = 99.0;
			}
			// Values below the threshold keep one decimal. With a threshold of 10, 7.46 gives
			// "7.5" and 12.6 gives "13". Math.Round rounds halves to even, so 12.5 gives "12".
			string text = (value < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal) ? Math.Round(value, 1).ToString(CultureInfo.InvariantCulture) : Math.Round(value).ToString(CultureInfo.InvariantCulture);
			Text = StatValueHelper.AddPrecedingZeroIfNeeded(text, _statsViewCtx);
			// Replaces the text with big-number formatting of the truncated integer, so 1234.7 is
			// passed as 1234.
			if (value > 1000.0)
			{
				Text = BigNumberHelper.GetFormatted((int)value);
			}
			if (_statCell.ColorRanges != null && _statCell.ColorRanges.Count > 0)
			{
				// The color uses the raw result, not the value after the 99 substitution.
				FontOptions.Foreground = ColorRangesHelper.GetColor(_statCell.ColorRanges, Convert.ToDouble(obj, CultureInfo.InvariantCulture)) ?? FontOptions.Foreground;
			}
		}
		// Without ranges, the default or configured foreground stays.
		if (_statCell.ColorRanges == null || _statCell.ColorRanges.Count <= 0)
		{
			return;
		}
		double? colorValue;
		if (_statsViewCtx.IsRestrictionsApplied || _statCell.ColorRangesDependancyId == 0)
		{
			colorValue = Convert.ToDouble(obj ?? (object)0, CultureInfo.InvariantCulture);
		}
		else
		{
			colorValue = _statisticsViewData.GameTypeStatData?.GetStatData(_statCell.ColorRangesDependancyId)?.StatValueDouble();
		}
		// Under restrictions, only the first two ranges are used.
		FontOptions.Foreground = ColorRangesHelper.GetColor(_statsViewCtx.IsRestrictionsApplied ? ((IEnumerable<ColorRange>)_statCell.ColorRanges).Take(2).ToList() : _statCell.ColorRanges, colorValue) ?? FontOptions.Foreground;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement GetRootView()
	{
		TextBlock textBlock = base.GetRootView().Cast<TextBlock>();
		textBlock.ToolTip = _expressionStat?.Name ?? $"Expression stat not found ({_statCell.EntityId})";
		textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
		// Fixes each line's height to the font size.
		textBlock.LineHeight = textBlock.FontSize;
		return SetProperties(textBlock);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} [ES: {1}]", Text, _expressionStat?.Name);
	}
}
