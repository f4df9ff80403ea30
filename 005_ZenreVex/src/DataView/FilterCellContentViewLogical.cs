/*
 * Shows one filter-stat cell of a statistics table as a WPF TextBlock and attaches its popups. The
 * constructor resolves the filter entity and the opportunity limits, then calls Update, which
 * computes display strings, visibility flags, opacities and fonts into fields. GetRootView creates
 * the TextBlock and UpdateRootView fills it with runs built only from those fields, so Update must
 * run before either. AssignPopup adds hover or click popups. OnFilterDataChanged and
 * OnColoraDependancyFilterDataChanged recompute state and set RequiresUpdate so the view can be
 * rebuilt.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.DataView.LogicalTree;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The public fields hold the results of the last Update and are read by UpdateRootView and
    /// ToString; in the "--" branches Update leaves the flags, opportunity counts and vs-hero
    /// strings from the previous call unchanged.
    /// </summary>
    public class FilterCellContentViewLogical : FrameworkElementLogical, IAssignPopupHelper
    {
        public FontOptions Font;
        public FontOptions VsHeroFont;
        public string StatValueString;
        public bool ShowOpportunities;
        /// <summary>
        /// Opportunities is assigned only when stat data exists; AssignPopup uses a zero value to
        /// fall back to the filter description popup.
        /// </summary>
        public int Opportunities;
        public FontOptions OpportunitiesFontOptions;
        public bool ShowVsHeroStatValue;
        public bool SubstituteByVsHero;
        public bool ShowVsHeroOpportunities;
        public string StatValueStringVsHero;
        public int OpportunitiesVsHero;
        /// <summary>
        /// The four limits are fixed at construction and only passed on to the stat note marker
        /// controller; the first two come from one setting, the last two from the HUD or popup
        /// minimums for the vs-hero stat.
        /// </summary>
        private readonly int MaxOppsStat;
        private readonly int MaxOppsVsHero;
        private readonly int MaxOppsStatForAutoVsHero;
        private readonly int MaxOppsVsHeroForAutoVsHero;
        private readonly Filter _filterConstraint;
        private StatCellContent _statCellContent;
        private StatisticsViewData _data;
        private StatisticsViewContext _context;
        /// <summary>
        /// Both start at 1. Update reassigns _opacity in every branch, but _opacityVsHero only when
        /// stat data is present.
        /// </summary>
        private double _opacity, _opacityVsHero;
        /// <summary>
        /// True only when restrictions are applied and the filter depends on the board or hole
        /// cards; it blanks the value in Update and suppresses the default popups in AssignPopup.
        /// </summary>
        private bool _dependsOnBoardOrHoleCards;

        /// <summary>
        /// Value of the cell's filter stat for the player. The opportunity limits of the stat note
        /// marker are the configured ones.
        /// </summary>
        public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context,
            int column, int row, int columnSpan, int rowSpan)
        {
            // May be null; every later use checks for that, showing "--", skipping the description
            // popup and printing "null" in ToString. It is resolved once, so later Update calls
            // with other cell content keep this filter.
            _filterConstraint = statCellContent.EntityId.GetEntity<Filter>();
            MaxOppsStat = ConfigDataViewGeneral.I.MaxOppsToShowOpps;
            MaxOppsVsHero = ConfigDataViewGeneral.I.MaxOppsToShowOpps;
            MaxOppsStatForAutoVsHero = context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero;
            MaxOppsVsHeroForAutoVsHero = context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero;
            _opacity = 1;
            _opacityVsHero = 1;
            SetColumnRow(column, row, columnSpan, rowSpan);
            Update(statCellContent, data, context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            _statCellContent = statCellContent;
            _data = data;
            _context = context;
            // Font and VsHeroFont are rebuilt on each Update, so colours set by an earlier Update
            // or by OnColoraDependancyFilterDataChanged are replaced here.
            Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
            VsHeroFont = Font.Clone();
            // Underlining is the only font difference that marks a value as the vs-hero stat.
            VsHeroFont.IsUnderlined = true;

            VerticalAlignment = statCellContent.VerticalAlignment;
            HorizontalAlignment = statCellContent.HorizontalAlignment;

            // Under restrictions such a filter cannot be evaluated, so it is shown as "--" without
            // looking up stat data.
            _dependsOnBoardOrHoleCards = _context.IsRestrictionsApplied && _filterConstraint != null &&
                                         (_filterConstraint.DependsOnBoard() || _filterConstraint.DependsOnHoleCardsPs());
            StatData statData = null;
            if (_dependsOnBoardOrHoleCards)
            {
                StatValueString = "--";
                _opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
            }
            else
            {
                statData = data.GameTypeStatData?.GetStatData(statCellContent.EntityId);
                // A missing stat, an unresolved filter, or a locked filter whose pack is not
                // purchased all show the faded "--".
                if (statData == null || _filterConstraint == null ||
                    (_filterConstraint.IsLocked && !context.IsPackPurchased(_filterConstraint.PackId)))
                {
                    StatValueString = "--";
                    _opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                }
                else
                {
                    // Opacity is set on every update here. A small sample, for example below the
                    // configured threshold, is drawn faded.
                    if (statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                    {
                        _opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                    }
                    else
                    {
                        _opacity = 1.0;
                    }

                    StatValue statFreqValue = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);

                    StatValueString = StatValueHelper.AddPrecedingZeroIfNeeded(statFreqValue.ValueString, context);

                    Opportunities = statFreqValue.Opps;
                    // For example, with MaxOppsToShowOpps of 20, 15 opportunities are shown and 25
                    // are not; in the HUD the ShowOpportunities setting must also be on.
                    ShowOpportunities = statFreqValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
                                        (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                    OpportunitiesFontOptions = new FontOptions
                    {
                        FontSize = ConfigDataViewGeneral.I.OppsFontSize,
                        Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush
                    };
                    StatValue statVsheroValue = statData.VsHeroStatValue(context.HeroId);
                    // The vs-hero value is appended only when it exists, the cell allows it, auto
                    // vs-hero is enabled for the HUD or popup, and its opportunities reach the
                    // configured minimum.
                    ShowVsHeroStatValue = statVsheroValue.Value != null && !statCellContent.DoNotShowVsHeroStatInScopes &&
                                          (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) &&
                                          statVsheroValue.Opps >=
                                          (context.IsHud
                                              ? ConfigHudDataView.I.MinOppsToShowAutoVsHero
                                              : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);

                    OpportunitiesVsHero = statVsheroValue.Opps;
                    if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                    {
                        _opacityVsHero = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                    }
                    else
                    {
                        _opacityVsHero = 1.0;
                    }

                    // Substitution replaces the main value with the vs-hero value entirely; it is
                    // never done in hero statistics mode and uses its own, separate opportunity
                    // minimum.
                    SubstituteByVsHero = !_context.IsHerosStatisticsMode && statVsheroValue.Value != null &&
                                         !statCellContent.DoNotSubstituteByVsHeroStat &&
                                         (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) &&
                                         (statVsheroValue.Opps >=
                                          (context.IsHud
                                              ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero
                                              : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero));
                    ShowVsHeroOpportunities = statVsheroValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
                                              (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);

                    StatValueStringVsHero = StatValueHelper.AddPrecedingZeroIfNeeded(statVsheroValue.ValueString, context);
                }
            }

            // Colour ranges apply when they exist and either the colour depends on this stat or no
            // restrictions are in force; with restrictions only the first two ranges are used.
            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0 &&
                (statCellContent.ColorRangesDependancyId == 0 || !context.IsRestrictionsApplied))
            {
                // The colour value is this stat's value, or the value of another stat when a
                // dependency id is set; a null colour keeps the font's current foreground.
                Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
                    statCellContent.ColorRangesDependancyId == 0
                        ? statData?.StatValue?.Value
                        : data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? Font.Foreground;

                VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges,
                    statCellContent.ColorRangesDependancyId == 0 ?
                        statData?.VsHeroStatValue(context.HeroId)?.Value :
                        data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? VsHeroFont.Foreground;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            var view = (TextBlock) rootView;
            // Clearing first makes the method reusable on an existing TextBlock, which GetRootView
            // and later rebuilds both rely on.
            view.Inlines.Clear();
            if (!_context.IsRangeResearchReport)
            {
                // The marker controller gets the cell's data and the four limits from the
                // constructor; range research reports get none.
                StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(view, new StatNoteMarkerVisibilityController(view, _data, _statCellContent.EntityId,
                    MaxOppsStat, MaxOppsVsHero, MaxOppsStatForAutoVsHero, MaxOppsVsHeroForAutoVsHero));
            }

            if (SubstituteByVsHero)
            {
                // The leading space is part of the substituted value; the vs-hero opportunities
                // that follow use the vs-hero opacity.
                view.Inlines.Add(new Run(" " + StatValueStringVsHero)
                    .WithFontOptions(VsHeroFont)
                    .WithForegroundOpacity(_opacityVsHero));
                if (ShowVsHeroOpportunities)
                {
                    view.Inlines.Add(new Run(OpportunitiesVsHero.ToString(System.Globalization.CultureInfo.InvariantCulture))
                        .WithFontOptions(OpportunitiesFontOptions)
                        .WithForegroundOpacity(_opacityVsHero));
                }
            }
            else
            {
                // Runs are needed only when something is appended to the value; otherwise the
                // plain Text branch below is used.
                if (ShowOpportunities || ShowVsHeroStatValue)
                {
                    view.Inlines.Add(new Run(StatValueString)
                        .WithFontOptions(Font)
                        .WithForegroundOpacity(_opacity));
                    if (ShowOpportunities)
                    {
                        // With scopes on, 15 opportunities render as "(15)"; with them off the
                        // null parts concatenate to nothing, giving "15".
                        view.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + Opportunities.ToString(System.Globalization.CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
                            .WithFontOptions(OpportunitiesFontOptions)
                            .WithForegroundOpacity(_opacity));
                    }
                    if (ShowVsHeroStatValue)
                    {
                        // The vs-hero part is wrapped in parentheses in the main font, e.g. "30"
                        // then "(" "45" "(12)" ")".
                        view.Inlines.Add(new Run("(")
                            .WithFontOptions(Font)
                            .WithForegroundOpacity(_opacityVsHero));
                        view.Inlines.Add(new Run(StatValueStringVsHero)
                            .WithFontOptions(VsHeroFont)
                            .WithForegroundOpacity(_opacityVsHero));
                        if (ShowVsHeroOpportunities)
                        {
                            view.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + OpportunitiesVsHero.ToString(System.Globalization.CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
                                .WithFontOptions(OpportunitiesFontOptions)
                                .WithForegroundOpacity(_opacityVsHero));
                        }
                        view.Inlines.Add(new Run(")")
                            .WithFontOptions(Font)
                            .WithForegroundOpacity(_opacityVsHero));
                    }
                }
                else
                {
                    view.Text = StatValueString;
                    view.WithFontOptions(Font);
                    // The brush is rebuilt from the string form of the view's current foreground,
                    // or the default foreground when there is none, with the cell opacity applied.
                    view.Foreground = (view.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(_opacity);
                }
            }

            return view;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            TextBlock view = new TextBlock();
            UpdateRootView(view);
            // Block line height with LineHeight equal to the font size keeps the row height fixed
            // regardless of the mixed run font sizes.
            view.LineHeight = Font.FontSize;
            view.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            return SetProperties(view);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignPopup(FrameworkElement element)
        {
            // An assigned popup opened on hover; the HUD's disable setting is checked inside the
            // factory, so it takes effect when the popup would open, not when it is attached.
            if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                new PopupTreeController(element, () =>
                {
                    if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                    {
                        return null;
                    }

                    // The context is cloned with IsHud off and IsAssignedPopup on, so the popup
                    // content is built as a popup and the cell's own context is not changed.
                    return StatsTableCellPopupHelper.GetAssignedPopupWindow(_statCellContent.AssignedPopupId, _data,
                         _context.Clone().Do(x => { x.IsHud = false; x.IsAssignedPopup = true; }));
                }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            }
            else if (!_dependsOnBoardOrHoleCards &&
                     (!ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned || _statCellContent.AssignedPopupId == 0))
            {
                // With opportunities, the popup gets a clone of the data carrying this cell's
                // stat; with none, it can only describe the filter.
                if (Opportunities != 0)
                {
                    new PopupTreeController(element, () =>
                    {
                        if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                        {
                            return null;
                        }

                        return StatsTableCellPopupHelper.GetFilterStatPopupWindow(_statCellContent,
                            _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_statCellContent.EntityId)),
                            _context.Clone(x => { x.IsHud = false; }));
                    }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
                }
                else if (_filterConstraint != null)
                {
                    new PopupTreeController(element, () =>
                    {
                        if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                        {
                            return null;
                        }

                        return Common.PopupWindow.Create(_filterConstraint.GetDescriptionView(true)).ToMoveWindowByLeftMouse().ToMoveByRightMouse()
                            .ToCloseOnRightClick();
                    }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
                }
            }
            // Click mode is checked separately from the hover cases above, so an assigned popup in
            // click mode still allows the default hover popup unless HideDefaultPopupIfAssigned is
            // set.
            if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                StatsTableCellPopupHelper.AssignPopupOnClick(element, _statCellContent.AssignedPopupId, _data,
                    _context.Clone(new Action<StatisticsViewContext>[] {x => x.IsHud = false, x => x.IsAssignedPopup = true}));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnColoraDependancyFilterDataChanged()
        {
            // All colour ranges are used here, unlike Update, which keeps only the first two under
            // restrictions; a null colour leaves the fonts untouched.
            string color = ColorRangesHelper.GetColor(_statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(_statCellContent.ColorRangesDependancyId)?.StatValueDouble());
            if (color != null)
            {
                // Fonts are updated and a rebuild requested when the colour differs from either
                // font's foreground.
                if (color != Font.Foreground || color != VsHeroFont?.Foreground)
                {
                    Font.Foreground = color;
                    if (VsHeroFont != null)
                    {
                        VsHeroFont.Foreground = color;
                    }
                    RequiresUpdate = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFilterDataChanged()
        {
            // When the data has no stat attached, a clone is given this cell's stat so Update
            // reads the refreshed value; the original data object is kept otherwise.
            Update(_statCellContent, _data.StatData != null ? _data : _data.Clone().WithStatData(_data.GameTypeStatData?.GetStatData(_statCellContent.EntityId)),
                _context);
            RequiresUpdate = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string result;
            // With substitution a vs-hero value of 45 gives "45h"; otherwise 30 with a shown
            // vs-hero 45 gives "30 45h", and without it "30 ", then the filter name in brackets
            // follows, e.g. "30 [null]".
            result = SubstituteByVsHero ? StatValueStringVsHero + "h" : StatValueString + @" " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);
            result += @"[" + (_filterConstraint != null ? _filterConstraint.Name : "null") + "]";
            return result;
        }
    }
}
