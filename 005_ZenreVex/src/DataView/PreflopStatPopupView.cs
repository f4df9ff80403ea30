/*
 * Builds a hover popup for a preflop statistic: once the base view is set up, and provided stat
 * data and a filter exist, it adds the frequency, a preview of the filter's preflop range, a
 * collapsible bet-sizing table and the final stats, in that sequence. The range preview is either
 * one diagram or two side by side, depending on two diagram settings. Bet-sizing rows come from
 * the filter's options, with values from the stat data's bet-sizing set looked up by each option's
 * short id.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ObteTia;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Class for constructing popup with preflop stat info and preview of ranges and sizing (if any).
    /// </summary>
    public class PreflopStatPopupView : StatPopupView
    {
        /// <summary>
        /// Frequency, the preflop range of the filter, the bet sizings and the final stats.
        /// </summary>
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
            : base(filterId, data, context)
        {
            // Without stat data or a filter, no sections are added here.
            if (Data.StatData == null || Filter == null)
                return;

            AddFrequency();
            CreateRootView();
            AddBetSizing();
            AddFinalStats().WithMargin(top: 8);
        }

        private FrameworkElement CreateRootView()
        {
            // Both diagrams share this one options object, set to the largest allowed diagram
            // size.
            var options0 = new PreflopDiagramOptions { SizeId = PreflopDiagramAllowedSizes.GetMaxSize().Id, FilterId = FilterId };

            // Both settings must be on to split the preview; the two diagrams differ only in their
            // final boolean argument, and the second sits 16 units to the right.
            if (ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo && ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo)
            {
                return this
                    .AddHorizontalStackPanel()
                    .WithChildren(
                        new PreflopDiagramViewLogical(options0, Data, Context, false, 0, true).GetRootView().PackIntoClippingBorder(),
                        new PreflopDiagramViewLogical(options0, Data, Context, false, 0, false)
                            .GetRootView()
                            .PackIntoClippingBorder()
                            .WithMargin(left: 16))
                    .AlignToLeft()
                    .WithMargin(top: 8);
            }

            // Otherwise a single diagram is built with the constructor's default arguments.
            return this.AddChild(new PreflopDiagramViewLogical(options0, Data, Context).GetRootView().PackIntoClippingBorder().WithMargin(top: 8).AlignToLeft());
        }

        /// <summary>
        /// The limp-specific row is shown only when the filter holds just preflop call actions and
        /// the next-action data has villain bet/check opportunities; in every other case the
        /// generic next-villain row is added instead.
        /// </summary>
        protected void AddNextVillainActionsConsideringLimpFilter(Grid grid, int row)
        {
            if (!Filter.ContainsOnlyPreflopCallActions())
            {
                AddNextVillActions(grid, row);
                return;
            }

            var nextActionData = Data.StatData.NextActionsStatDatas;

            if (nextActionData != null && nextActionData.HasVillBetCheckOpps)
            {
                grid.AddChild(TitleTextBlock("Next Villain Actions"), 0, row);
                grid.AddChild(TitleTextBlock("RX"), 1, row)
                    .WithMargin(left: 16);
                // Raise and check values are joined with a slash, and the shown opportunity count
                // is the one for the villain facing a limp.
                grid.AddChild(StatTextBlock($"{nextActionData.NextVillOnBBRaiseAgainstLimp.ValueString}/{nextActionData.NextVillOnBBCheckAgainstLimp.ValueString}",
                        nextActionData.NextVillOnBBAgainstLimpOpps),
                           2, row);
            }
            else
            {
                AddNextVillActions(grid, row);
            }
        }

        protected void AddBetSizing()
        {
            List<BetSizingOption> betSizings = Filter.GetBetSizingOptions();

            // With no sizing options, no grid or header is created.
            if (betSizings.Count == 0)
            {
                return;
            }

            // Columns hold the description, the sizing stat, the fold/call/raise follow-up and the
            // bet/check follow-up.
            var grid = new Grid()
                .AddColumns(4);
            bool headerIsAdded = false;
            int row = 0;
            BetSizingOption option;
            StatValue stat;
            NextHerosActionsStatData nextAction;

            // Returning here is safe because the grid has not yet been attached to the popup.
            if (Data.StatData.BetSizingDataSet == null)
                return;

            bool isFilteredByFold = Filter.IsFoldFilter();

            for (int i = 0; i < betSizings.Count; i++)
            {
                option = betSizings[i];
                stat = Data.StatData.BetSizingDataSet.GetStatValue(option.IdShort);

                // Options with zero cases are skipped, except under a fold filter, where they are
                // still listed.
                if (stat.Cases == 0 && !isFilteredByFold)
                {
                    continue;
                }

                // The expander is attached on the first row that is kept, so an all-skipped list
                // leaves no empty Bet Sizing section; its open state is stored in the popup
                // config.
                if (!headerIsAdded)
                {
                    this.AddChild(grid.PackedIntoExpander(GetHeaderTextBlock("Bet Sizing"))
                        .SaveExpansionState(ConfigPopupsOnStats.I, nameof(ConfigPopupsOnStats.IsBetSizingsExpanded)))
                        .WithMargin(top: 8);
                    headerIsAdded = true;
                }

                // The row counter advances only for kept options, so the rows stay contiguous.
                grid.AddRows();

                grid
                    .AddChild(TitleTextBlock(option.Description), 0, row)
                    .AlignLeftCenter();
                grid
                    .AddChild(StatTextBlock(stat.ValueString, stat.Opps), 1, row)
                    .AlignLeftCenter()
                    .WithMargin(left: 8)
                    .WithPreflopDiagramOnHover(new PreflopDiagramOptions(FilterId), Data, Context, false, option.IdShort);

                // When no follow-up hero data exists, columns 2 and 3 of this row stay empty.
                nextAction = Data.StatData.BetSizingDataSet.GetNexHerosAction(option.IdShort);

                if (nextAction != null)
                {
                    // The fold/call/raise cell reports the fold value's opportunities, while the
                    // bet/check cell reports the check value's.
                    grid.AddChild(StatTextBlock("→ FCR", $"{nextAction.HeroFoldsValue.ValueString}/{nextAction.HeroCallsValue.ValueString}/{nextAction.HeroRaisesValue.ValueString}", nextAction.HeroFoldsValue.Opps), 2, row)
                        .WithMargin(left: 8);
                    grid.AddChild(StatTextBlock("BX", $"{nextAction.HeroBetsValue.ValueString}/{nextAction.HeroChecksValue.ValueString}", nextAction.HeroChecksValue.Opps),
                        3, row)
                        .WithMargin(left: 16);
                }

                row++;
            }
        }
    }
}
