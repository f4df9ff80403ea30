/*
 * Draws a square 13 by 13 preview grid from two integer tables of per-cell values, and redraws it
 * when the bound ConfigPreflopDiagramViewModel or any of its call or raise color ranges changes.
 * OnInitialized takes the background and size from m_size and hooks DataContextChanged. Once a
 * non-null view model arrives, each change notification from it or from a range leads to
 * RenderDiagram. RenderDiagram rebuilds from scratch on every call: it clears the panel and the
 * Cells list, averages the weighted positive values, builds one render-data entry per non-empty
 * cell, and adds a data layer topped by a foreground overlay. Both dependency properties are read
 * at render time and passed into every cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigPreflopDiagramPreviewView : SimpleGrid
    {
        /// <summary>
        /// Supplies the brush id for the background and foreground, and the edge length used for
        /// the width, the height and the per-cell size.
        /// </summary>
        private PreflopDiagramSize m_size;

        /// <summary>
        /// Static, so every preview instance hands this same cache to its data layer.
        /// </summary>
        public static BrushCache PreflopDiagramBrushCache = new BrushCache();
        /// <summary>
        /// Cleared and refilled by each RenderDiagram call; the data layer is given this same list.
        /// </summary>
        List<DataView.PreflopDiagramCellRenderData> Cells;

        public static readonly DependencyProperty IsDoubleDiagramProperty;
        public static readonly DependencyProperty IsRaiseDiagramProperty;

        /// <summary>
        /// Indexed [i][j] for i and j in 0..12; each value sets how many entries the cell's rainbow
        /// list gets and feeds averageFrequency.
        /// </summary>
        private int[][] m_colorTuples;
        /// <summary>
        /// Same 13 by 13 shape; each value sets the length of the cell's frequency list and feeds
        /// averageSomeNumber.
        /// </summary>
        private int[][] m_frequencyTuples;

        private ConfigPreflopDiagramViewModel ViewModel => DataContext.Cast<ConfigPreflopDiagramViewModel>();

        #region Properties

        public bool IsDoubleDiagram
        {
            get => (bool)GetValue(IsDoubleDiagramProperty);
            set => SetValue(IsDoubleDiagramProperty, value);
        }

        public bool IsRaiseDiagram
        {
            get => (bool)GetValue(IsRaiseDiagramProperty);
            set => SetValue(IsRaiseDiagramProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers both flags with a default of true, so both read true until something sets
        /// them.
        /// </summary>
        static ConfigPreflopDiagramPreviewView()
        {
            IsDoubleDiagramProperty =
                DependencyProperty.Register("IsDoubleDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

            IsRaiseDiagramProperty =
                DependencyProperty.Register("IsRaiseDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Background = DataView.PreflopDiagramBrushProvider.GetBackgroundBrush(m_size.Id);

            // Subscriptions are made only when a non-null view model is present, and the diagram
            // renders once right away instead of waiting for the first change event.
            DataContextChanged += (a, c) =>
            {
                if (ViewModel != null)
                {
                    RenderDiagram();

                    ViewModel.PropertyChanged += (a1, c1) =>
                    {
                        RenderDiagram();
                    };

                    // Union drops duplicates, so a range that is in both lists gets one set of
                    // handlers; each range can trigger a redraw through its own properties, its
                    // Range's properties or its color picker.
                    ViewModel.CallColorRanges.Items.Union(ViewModel.RaiseColorRanges.Items).ForEach(range =>
                    {
                        range.PropertyChanged += (a1, c2) =>
                        {
                            RenderDiagram();
                        };

                        range.Range.PropertyChanged += (a1, c2) =>
                        {
                            RenderDiagram();
                        };

                        range.ColorPicker.SelectedColorChanged += (a2) =>
                        {
                            RenderDiagram();
                        };
                    });

                    // Ranges added later are not reached by the loop above, so each collection
                    // change redraws and wires the same three handlers onto any new items; the
                    // raise list below repeats this.
                    ViewModel.CallColorRanges.Items.CollectionChanged += (a1, c2) =>
                    {
                        RenderDiagram();

                        if (c2.NewItems != null)
                        {
                            foreach (var item in c2.NewItems)
                            {
                                item.Cast<ColorRangeViewModel>().PropertyChanged += (a2, c3) =>
                                {
                                    RenderDiagram();
                                };

                                item.Cast<ColorRangeViewModel>().Range.PropertyChanged += (a2, c4) =>
                                {
                                    RenderDiagram();
                                };

                                item.Cast<ColorRangeViewModel>().ColorPicker.SelectedColorChanged += (a2) =>
                                {
                                    RenderDiagram();
                                };
                            }
                        }
                    };

                    ViewModel.RaiseColorRanges.Items.CollectionChanged += (a1, c2) =>
                    {
                        RenderDiagram();

                        if (c2.NewItems != null)
                        {
                            foreach (var item in c2.NewItems)
                            {
                                item.Cast<ColorRangeViewModel>().PropertyChanged += (a2, c3) =>
                                {
                                    RenderDiagram();
                                };

                                item.Cast<ColorRangeViewModel>().Range.PropertyChanged += (a2, c4) =>
                                {
                                    RenderDiagram();
                                };

                                item.Cast<ColorRangeViewModel>().ColorPicker.SelectedColorChanged += (a2) =>
                                {
                                    RenderDiagram();
                                };
                            }
                        }
                    };
                }
            };

            // Width and Height both take m_size.Edge, which keeps the control square.
            Width = m_size.Edge;
            Height = m_size.Edge;
        }

        /// <summary>
        /// Rebuilds the whole diagram instead of updating single cells, so the order of the
        /// triggering events does not matter; without a view model it does nothing.
        /// </summary>
        private void RenderDiagram()
        {
            ConfigPreflopDiagram model;

            var someNumber = 0d;
            var cntSomeArr = 0;

            var frequency = 0d;
            var cntFrequency = 0;

            if (ViewModel != null)
            {
                model = ViewModel.GetModel();

                // Clearing both first keeps panels and cells from piling up across redraws.
                Children.Clear();
                Cells.Clear();

                for (var i = 0; i < 13; ++i)
                {
                    for (var j = 0; j < 13; ++j)
                    {
                        var rainbowColorValue = m_colorTuples[i][j];
                        var frequencyColorValue = m_frequencyTuples[i][j];

                        // Only positive cells count toward the averages. For example, a value of 3
                        // with a GetCellWeight result of 6 adds 0.5 to the sum and 1 to the count.
                        // The weight is looked up at index 13 * j + i.
                        if (rainbowColorValue > 0)
                        {
                            frequency += rainbowColorValue / (double)DataView.PreflopDiagramHelper.GetCellWeight(13 * j + i);
                            ++cntFrequency;
                        }

                        if (frequencyColorValue > 0)
                        {
                            someNumber += frequencyColorValue / (double)DataView.PreflopDiagramHelper.GetCellWeight(13 * j + i);
                            ++cntSomeArr;
                        }
                    }
                }

                // Means of the weighted positive values; if no cell is positive the count is zero,
                // and double division then gives NaN instead of throwing.
                var averageSomeNumber = someNumber / cntSomeArr;
                var averageFrequency = frequency / cntFrequency;

                for (var i = 0; i < 13; ++i)
                {
                    for (var j = 0; j < 13; ++j)
                    {
                        var rainbowColorValue = m_colorTuples[i][j];
                        var frequencyColorValue = m_frequencyTuples[i][j];

                        var rainbow = new List<int>();
                        var frequencyRange = new List<int>();

                        var to = rainbowColorValue;

                        // A value of 3 gives the list [0, 1, 2], and zero gives an empty list; the
                        // frequency list below is built the same way.
                        for (var index = 0; index < to; index++)
                        {
                            rainbow.Add(index);
                        }

                        for (var k = 0; k < frequencyColorValue; k++)
                        {
                            frequencyRange.Add(k);
                        }

                        // Cells where both values are zero get no render data and stay blank.
                        if (rainbowColorValue > 0 || frequencyColorValue > 0)
                        {
                            // The cell id is i * 13 + j, so i = 2, j = 5 gives 31; the largest id,
                            // 168, still fits in a byte.
                            DataView.PreflopDiagramCellRenderData cell = new DataView.PreflopDiagramCellRenderData(
                                (byte)(i * 13 + j),
                                rainbow,
                                frequencyRange,
                                averageSomeNumber,
                                averageFrequency,
                                IsRaiseDiagram,
                                default(NicknameRoom),
                                IsDoubleDiagram,
                                m_size,
                                model);
                            Cells.Add(cell);
                        }
                    }
                }

                // Each cell is Edge / 13 wide, so an edge of 260 gives 20.
                Children.Add(new DataView.PreflopDiagramDataRendered(Cells, m_size.Edge / 13d, PreflopDiagramBrushCache, m_size));

                // Added after the data layer so it draws on top; IsHitTestVisible false lets mouse
                // input reach the cells beneath.
                Children.Add(new Rectangle
                {
                    Fill = DataView.PreflopDiagramBrushProvider.GetForegroundBrush(m_size.Id),
                    IsHitTestVisible = false
                });
            }
        }
        #endregion
    }
}
