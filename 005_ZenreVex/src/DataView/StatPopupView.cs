/*
 * Builds the WPF content of a stat popup as a StackPanel. Shared font options and helpers turn
 * stat values into styled TextBlocks and Runs. Section builders come in two forms: one places
 * cells into a caller's Grid at a given row and fixed columns, the other appends a horizontal
 * StackPanel or TextBlock to this panel. StatisticsViewData supplies the numbers, and
 * ConfigDataViewGeneral.I decides whether and how opportunity counts appear. Every helper reads
 * the font option fields when it builds an element, so changing them only affects elements built
 * afterwards.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class StatPopupView : StackPanel
    {
        /// <summary>
        /// Source of StatData, Psd and GameTypeOption for every section; it is set once in the
        /// constructor.
        /// </summary>
        protected readonly StatisticsViewData Data;
        protected readonly StatisticsViewContext Context;

        /// <summary>
        /// Filter is resolved from the id only in the constructor, so assigning FilterId later does
        /// not refresh Filter.
        /// </summary>
        public int FilterId { get; set; }
        public Filter Filter { get; set; }

        /// <summary>
        /// These public fields are read each time a helper builds a TextBlock or Run, so a derived
        /// view may replace them before adding its sections.
        /// </summary>
        public FontOptions StatValueFontOptions;
        public FontOptions StatTitleFontOptions;
        public FontOptions AmountWonPositiveFontOptions;
        public FontOptions AmountWonNegativeFontOptions;
        public FontOptions HeaderFontOptions;

        /// <summary>
        /// Details of one filter stat of the player; derived views add their sections.
        /// </summary>
        public StatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
        {
            FilterId = filterId;
            Filter = filterId.GetEntity<Filter>();
            Data = data;
            Context = context;

            // Values are opaque white, while titles and headers use a half-transparent white.
            // Action profit amounts use green for zero or above and red below zero. Headers are
            // smaller and bold.
            StatValueFontOptions = new FontOptions { FontSize = 14, Foreground = "White" };
            StatTitleFontOptions = new FontOptions { FontSize = 14, Foreground = "#80FFFFFF" };
            AmountWonPositiveFontOptions = new FontOptions { FontSize = 14, Foreground = "#31c95a" };
            AmountWonNegativeFontOptions = new FontOptions { FontSize = 14, Foreground = "#ff1616" };
            HeaderFontOptions = new FontOptions { FontSize = 12, Foreground = "#80FFFFFF", IsBold = true };
        }

        #region AddFinalStats

        /// <summary>
        /// Grid layout: the Won Hand title and value fill columns 0 and 1. Columns 2 and 3 each
        /// hold a stack panel of title plus value with a 16 left margin. The post-increments step
        /// startingColumn 0→1→2→3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFinalStats(Grid grid, int row)
        {
            var startingColumn = 0;

            grid.AddChild(TitleTextBlock("Won Hand"), startingColumn++, row);
            grid.AddChild(StatTextBlock(Data.StatData.WonHandStatValue), startingColumn++, row);

            grid.AddHorizontalStackPanel(startingColumn++, row, 1)
                .WithMargin(left: 16)
                .WithChildren(TitleTextBlock("Went to SD"), StatTextBlock(Data.StatData.WentToSdStatValue));

            grid.AddHorizontalStackPanel(startingColumn, row, 1)
                .WithMargin(left: 16)
                .WithChildren(TitleTextBlock("Won at SD"), StatTextBlock(Data.StatData.WonAtSdStatValue));
        }

        /// <summary>
        /// Flat layout appended to this panel; each title shares a TextBlock with its value through
        /// the title overload of StatTextBlock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StackPanel AddFinalStats()
        {
            return this.AddHorizontalStackPanel().WithChildren(StatTextBlock("Won hand ", Data.StatData.WonHandStatValue),
                StatTextBlock("Went to sd ", Data.StatData.WentToSdStatValue).WithMargin(left: 16),
                StatTextBlock("Won at sd", Data.StatData.WonAtSdStatValue).WithMargin(left: 16));
        }

        #endregion

        #region AddActionProfit

        /// <summary>
        /// Fills up to five columns of the row: the title at 0, "Total" at 1 with its value at 2,
        /// and "Weak" at 3 with its value at 4. The Weak cells appear only when the weak figures
        /// are meaningful.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddActionProfit(double weakActionProfitAvg, double weakActionProfitDispersion, Grid grid,
            int row)
        {
            var startingColumn = 0;

            grid.AddChild(TitleTextBlock("Action Profit (evbb)"), startingColumn++, row);

            // Zero cases would make the per-case average a division by zero, so a "--" placeholder
            // is shown instead. Passing opps 0 keeps the opportunity count hidden.
            if (Data.StatData.Cases == 0)
            {
                grid.AddChild(TitleTextBlock("Total"), startingColumn++, row)
                    .WithMargin(left: 16);
                grid.AddChild(StatTextBlock("--", 0), startingColumn, row);

                return;
            }

            // Average action profit per case, rounded to two decimals; for example, a quotient of
            // 3.1375 shows as 3.14.
            var totalActionProfit = Math.Round((double) (Data.StatData.ActionProfit / Data.StatData.Cases), 2);

            grid.AddChild(TitleTextBlock("Total"), startingColumn++, row)
                .WithMargin(left: 16);

            // The leading space separates the value from the preceding cell. The colour depends on
            // the rounded total's sign, and zero counts as positive. The dispersion is rounded to
            // a whole number with Math.Round's default banker's rounding, so 12.6 shows as "(±13)"
            // and 12.5 as "(±12)".
            grid.AddChild(new TextBlock().WithInlines(
                    new Run(" " + totalActionProfit.ToString(CultureInfo.InvariantCulture))
                        .WithFontOptions(totalActionProfit >= 0
                            ? AmountWonPositiveFontOptions
                            : AmountWonNegativeFontOptions),
                    new Run(string.Format(" (±{0})", Math.Round((double) Data.StatData.ActionProfitDispersion)))
                        .WithFontOptions(StatValueFontOptions)),
                startingColumn++, row);

            // Because && binds tighter than ||, the Weak cells are skipped when both weak figures
            // are within 1e-5 of zero, or when the average is NaN. Unlike the total, the weak
            // average is printed without rounding.
            if (weakActionProfitAvg.IsAlmostZero(1e-05) && weakActionProfitDispersion.IsAlmostZero(1e-05) ||
                double.IsNaN(weakActionProfitAvg)) return;

            grid.AddChild(TitleTextBlock("Weak"), startingColumn++, row)
                .WithMargin(left: 16);

            grid.AddChild(new TextBlock().WithInlines(
                    new Run(weakActionProfitAvg.ToString(CultureInfo.InvariantCulture))
                        .WithFontOptions(weakActionProfitAvg >= 0
                            ? AmountWonPositiveFontOptions
                            : AmountWonNegativeFontOptions),
                    new Run(string.Format(" (±{0})", Math.Round(weakActionProfitDispersion)))
                        .WithFontOptions(StatValueFontOptions)),
                startingColumn, row);
        }

        #endregion

        #region AddNextActionStats

        /// <summary>
        /// A null NextActionsStatDatas is replaced by an empty set, so HasOppsOnHerosAction alone
        /// decides whether the row is drawn. Cells go to columns 0, 2 and 3, which leaves column 1
        /// empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddNextActionStats(Grid grid, int row = 0)
        {
            var nextActionsStat = Data.StatData.NextActionsStatDatas ?? new NextActionStatDataSet();
            if (!nextActionsStat.HasOppsOnHerosAction()) return;

            grid.Add(TitleTextBlock("Next actions"), 0, row);

            // FCR shows fold/call/raise values, with the opportunity count taken from the fold
            // value. BX shows bet/check values, with the count taken from the check value.
            grid.AddHorizontalStackPanel(2, row, 1)
                .WithMargin(left: 16)
                .WithChildren(TitleTextBlock("FCR"),
                    StatTextBlock(string.Format("{0}/{1}/{2}", nextActionsStat.HeroFoldsValue.ValueString,
                            nextActionsStat.HeroCallsValue.ValueString,
                            nextActionsStat.HeroRaisesValue.ValueString),
                        nextActionsStat.HeroFoldsValue.Opps));

            grid.AddHorizontalStackPanel(3, row, 1)
                .WithMargin(left: 16)
                .WithChildren(TitleTextBlock("BX"),
                    StatTextBlock(
                        string.Format("{0}/{1}", nextActionsStat.HeroBetsValue.ValueString,
                            nextActionsStat.HeroChecksValue.ValueString),
                        nextActionsStat.HeroChecksValue.Opps));
        }

        /// <summary>
        /// Without hero opportunities this returns a new StackPanel that is not attached to
        /// anything. Otherwise the returned panel has already been added to this view by
        /// AddHorizontalStackPanel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StackPanel AddNextActionStats()
        {
            var nextActionsStat = Data.StatData.NextActionsStatDatas ?? new NextActionStatDataSet();
            if (!nextActionsStat.HasOppsOnHerosAction()) return new StackPanel();

            return this.AddHorizontalStackPanel()
                .WithChildren(TitleTextBlock("Next actions : FCR"),
                    StatTextBlock(
                            string.Format("{0}/{1}/{2}", nextActionsStat.HeroFoldsValue.ValueString,
                                nextActionsStat.HeroCallsValue.ValueString,
                                nextActionsStat.HeroRaisesValue.ValueString), nextActionsStat.HeroFoldsValue.Opps)
                        .WithMargin(left: 8),
                    TitleTextBlock("BX").WithMargin(left: 16),
                    StatTextBlock(
                            string.Format("{0}/{1}", nextActionsStat.HeroBetsValue.ValueString,
                                nextActionsStat.HeroChecksValue.ValueString), nextActionsStat.HeroChecksValue.Opps)
                        .WithMargin(left: 8));
        }

        #endregion

        #region Framework

        /// <summary>
        /// Title cells use the title font and are aligned left and vertically centred, so they line
        /// up with the value cells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock TitleTextBlock(string text)
        {
            return text.ToTextBlock(StatTitleFontOptions).AlignLeftCenter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Run TitleInline(string text)
        {
            return text.ToRun(StatTitleFontOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(StatValue statValue)
        {
            return StatTextBlock(statValue.ValueString, statValue.Opps);
        }

        /// <summary>
        /// The opportunity count is appended only when it is above 0 and no more than
        /// MaxOppsToShowOpps. With a maximum of 100, opps 37 is shown, while 250 or 0 is hidden.
        /// Callers pass 0L to suppress the count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(string statValue, long opps)
        {
            var result = new TextBlock
            {
                Inlines =
                {
                    GetStatValueInline(statValue)
                }
            };
            if (opps > ConfigDataViewGeneral.I.MaxOppsToShowOpps || opps <= 0L) return result.AlignLeftCenter();

            result.Inlines.Add(GetOppsInline(opps));

            return result.AlignLeftCenter();
        }

        /// <summary>
        /// The title run comes first. GetStatValueInline's leading space is the only separator
        /// between title and value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(string statTitle, string statValue, long opps)
        {
            var result = new TextBlock
            {
                Inlines =
                {
                    statTitle.ToRun(StatTitleFontOptions)
                }
            };

            result.Inlines.Add(GetStatValueInline(statValue));

            if (opps > ConfigDataViewGeneral.I.MaxOppsToShowOpps || opps <= 0L)
                return result.AlignLeftCenter();

            result.Inlines.Add(GetOppsInline(opps));

            return result.AlignLeftCenter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock StatTextBlock(string title, StatValue statValue)
        {
            return StatTextBlock(title, statValue.ValueString, statValue.Opps);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Run GetStatValueInline(string statValue)
        {
            return (" " + statValue).ToRun(StatValueFontOptions);
        }

        /// <summary>
        /// Produces " (37)" when IsOpportunitiesInScopes is set and " 37" otherwise; concatenating
        /// the null branches adds nothing. The colour and size come from the config through the
        /// shared brush cache, and the family is fixed to Arial, independent of the font option
        /// fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Run GetOppsInline(long opps)
        {
            var result = new Run();

            result.Text = " " + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + opps +
                          (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null);

            result.Foreground = BrushCache.Default.GetBrush(ConfigDataViewGeneral.I.OppsForegroundBrush);
            result.FontSize = ConfigDataViewGeneral.I.OppsFontSize;
            result.FontFamily = FontProvider.Arial;

            return result;
        }

        /// <summary>
        /// The title is upper-cased with the current culture before the header font options are
        /// applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TextBlock GetHeaderTextBlock(string title)
        {
            return title.ToUpper().ToTextBlock(HeaderFontOptions);
        }

        #endregion

        /// <summary>
        /// Unlike the hero version, a null set simply ends the method. Cells fill columns 0 to 4
        /// without gaps: the title, FCR title and value, then BX title and value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddNextVillActions(Grid grid, int row)
        {
            var nextActionsStat = Data.StatData.NextActionsStatDatas;
            if (nextActionsStat == null) return;
            if (!nextActionsStat.HasOppsOnVillsAction()) return;

            grid.AddChild(TitleTextBlock("Next Villain Actions"), 0, row);

            grid.AddChild(TitleTextBlock("FCR"), 1, row)
                .WithMargin(left: 16);
            grid.AddChild(StatTextBlock(
                    string.Format("{0}/{1}/{2}", nextActionsStat.VillFoldsValue.ValueString,
                        nextActionsStat.VillCallsValue.ValueString,
                        nextActionsStat.VillRaisesValue.ValueString), nextActionsStat.VillFoldsValue.Opps),
                2, row);

            grid.AddChild(TitleTextBlock("BX"), 3, row)
                .WithMargin(left: 16);
            grid.AddChild(StatTextBlock(
                    string.Format("{0}/{1}", nextActionsStat.VillBetsValue.ValueString,
                        nextActionsStat.VillChecksValue.ValueString), nextActionsStat.VillChecksValue.Opps),
                4, row);
        }

        /// <summary>
        /// Counts are scaled to a rate per 10000 hands of the selected game type and rounded to two
        /// decimals. For example, 25 cases over 5000 hands gives 50, and 60 opportunities over the
        /// same hands gives 120. The value blocks pass 0L, so no opportunity count is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFrequency(Grid grid, int row)
        {
            grid.AddChild(TitleTextBlock("Frequency (per 10000 hands)"), 0, row);

            grid.AddChild(TitleTextBlock("Cases"), 1, row)
                .WithMargin(left: 16);
            grid.AddChild(StatTextBlock(
                    Math.Round(Data.StatData.Cases * 10000d / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                        .ToString(CultureInfo.InvariantCulture), 0L),
                2, row);

            grid.AddChild(TitleTextBlock("Opportunities"), 3, row)
                .WithMargin(left: 16);
            grid.AddChild(StatTextBlock(
                    Math.Round(Data.StatData.Opportunities * 10000d / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                        .ToString(CultureInfo.InvariantCulture), 0L),
                4, row);
        }

        /// <summary>
        /// Same rates as the grid version, but as one sentence-style TextBlock appended to this
        /// panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFrequency()
        {
            this.AddChild(new TextBlock().WithInlines(
                GetStatValueInline(Math
                    .Round(Data.StatData.Cases * 10000d / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                    .ToString(CultureInfo.InvariantCulture)),
                TitleInline(" cases and "),
                GetStatValueInline(Math
                    .Round(Data.StatData.Opportunities * 10000d / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                    .ToString(CultureInfo.InvariantCulture)),
                TitleInline(" opportunities per 10000 hands")));
        }

        /// <summary>
        /// Places a title at the given column and its value at column + 1. The row is created if
        /// needed. The value TextBlock is returned so the caller can adjust it further.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBlock AddActionProfitDetail(string title, double actionProfit, Grid grid, int column, int row)
        {
            // Adds Auto-height rows until the target row exists. For example, with 2 rows and row
            // 4, 4 + 1 − 2 = 3 rows are added.
            if (grid.RowDefinitions.Count <= row)
                grid.AddRows(row + 1 - grid.RowDefinitions.Count, GridLength.Auto, 0d);

            // Titles in column 0 sit flush left; other titles get a 16 left margin to separate
            // them from the previous pair.
            grid.AddChild(TitleTextBlock(title), column, row)
                .WithMargin(left: column == 0 ? 0 : 16);

            // The value is rounded to two decimals for display. The sign of the unrounded value
            // picks green or red.
            var result = new TextBlock
                {
                    Text = actionProfit.Rounded(2).ToString(CultureInfo.InvariantCulture)
                }
                .WithFontOptions(actionProfit >= 0
                    ? AmountWonPositiveFontOptions
                    : AmountWonNegativeFontOptions);

            grid.AddChild(result, column + 1, row)
                .WithMargin(left: 16);

            return result;
        }
    }
}
