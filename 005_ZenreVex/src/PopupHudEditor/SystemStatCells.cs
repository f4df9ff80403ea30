/*
 * Holds the editable state of a system stat cell, plus a grid that outlines its cells.
 * SystemStatCellContentViewModel copies font options, alignment and the popup flag out of a
 * SystemStatCellContent in SetModel. It builds the color ranges and the color-source filter lazily
 * from that same model on first read, and writes every value back in GetModel. StatsTableGrid lays
 * out children as its base grid does, then strokes a border around the whole panel and around each
 * child at its cell's corner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Subclasses supply Name, which ToString also returns, so a list of these cells shows each one
    /// by its name.
    /// </summary>
    public abstract class SystemStatCellContentViewModel : ViewModelBase<SystemStatCellContent>, IHasAlignment, IHasTemplatableFontOptionsViewModel
    {
        /// <summary>
        /// Passed to each font options view model that SetModel builds, so it has to be assigned
        /// before SetModel runs.
        /// </summary>
        private readonly UndoRedoManager m_undoRedoManager;

        private TemplatableViewModel<FontOptions, FontOptionsViewModel> m_fontOptions;
        private ListViewModel<ColorRange, ColorRangeViewModel> m_colorRanges;
        private bool m_isColorDependsOnAnotherFilter;
        private SelectableMultiEntityViewModel<Filter> m_filterToGetColor;
        private HorizontalAlignment m_horizontalAlignment;
        private VerticalAlignment m_verticalAlignment;
        private bool m_isPopupAssigned;
        private AssignedPopupDialogViewModel m_assignedPopupDialog;


        /// <summary>
        /// The base is built with false, and SetModel runs here only when setModel is true;
        /// otherwise the properties keep their defaults until a caller invokes SetModel itself.
        /// </summary>
        protected SystemStatCellContentViewModel(SystemStatCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, false, parent)
        {
            m_undoRedoManager = undoRedoManager;
            if (setModel)
            {
                SetModel(model);
            }
        }

        public abstract string Name { get; }


        public override void SetModel(SystemStatCellContent model)
        {
            try
            {
                // A null model, or a model whose font options read throws
                // InvalidOperationException, falls back to a templatable wrapper around the
                // default font options.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model?.TemplatableFontOptions ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                    x => new FontOptionsViewModel(x), m_undoRedoManager);
            }
            catch (InvalidOperationException)
            {
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                    x => new FontOptionsViewModel(x), m_undoRedoManager);
            }

            // Only a valid filter id switches the flag on; an invalid id leaves the flag as it
            // was.
            if (model.ColorRangesDependancyId.IsValidEntityId<Filter>())
            {
                IsColorDependsOnAnotherFilter = true;
            }

            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            // Going through the property means a true flag also creates the popup dialog.
            IsPopupAssigned = model.IsPopupAssigned;
        }

        public override SystemStatCellContent GetModel(SystemStatCellContent model)
        {
            // If no dialog was ever created, the id written back is 0.
            model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;

            model.TemplatableFontOptions = FontOptions.GetModelOrNull();

            // The model's own list is kept only when ColorRanges or its GetModel yields null, and
            // an empty list is stored as null.
            model.ColorRanges = ColorRanges?.GetModel() ?? Model.ColorRanges;

            if(model.ColorRanges != null && model.ColorRanges.Count == 0)
            {
                model.ColorRanges = null;
            }

            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;

            // The filter id is saved only while the flag is on; turning the flag off clears the
            // dependency to 0, and with no filter picked it is 0 as well.
            if (IsColorDependsOnAnotherFilter)
            {
                model.ColorRangesDependancyId = FilterToGetColor?.GetModel()?.Id ?? 0;
            }
            else
            {
                model.ColorRangesDependancyId = 0;
            }

            // A popup counts as assigned only when a nonzero id was chosen: with IsPopupAssigned
            // true but AssigenPopupId 0, the model gets false.
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;

            return model;
        }


        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get { return m_fontOptions; }
            set
            {
                m_fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            get
            {
                // Built from the model current at first read; a later SetModel does not rebuild
                // it.
                if(m_colorRanges == null)
                {
                    m_colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ?? new List<ColorRange>(), null, null);
                }

                return m_colorRanges;
            }
            set
            {
                m_colorRanges = value;
                RaisePropertyChanged(nameof(ColorRanges));
            }
        }

        public bool IsColorDependsOnAnotherFilter
        {
            get { return m_isColorDependsOnAnotherFilter; }
            set
            {
                m_isColorDependsOnAnotherFilter = value;
                RaisePropertyChanged(nameof(IsColorDependsOnAnotherFilter));
            }
        }

        public SelectableMultiEntityViewModel<Filter> FilterToGetColor
        {
            get
            {
                // Looks up the filter for the model's ColorRangesDependancyId once, at first read,
                // and keeps that view model afterwards.
                if (m_filterToGetColor == null)
                {
                    m_filterToGetColor = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true);
                }

                return m_filterToGetColor;
            }
            set
            {
                m_filterToGetColor = value;
                RaisePropertyChanged(nameof(FilterToGetColor));
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return m_horizontalAlignment; }
            set
            {
                m_horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }


        public VerticalAlignment VerticalAlignment
        {
            get { return m_verticalAlignment; }
            set
            {
                m_verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        public bool IsPopupAssigned
        {
            get
            {
                return m_isPopupAssigned;
            }

            set
            {
                m_isPopupAssigned = value;

                // The dialog is made only the first time the flag becomes true, seeded with the
                // model's AssignedPopupId; turning the flag off keeps it, so the chosen popup
                // survives toggling off and on.
                if(value && AssignedPopupDialog == null)
                {
                    AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                }

                RaisePropertyChanged(nameof(IsPopupAssigned));
            }
        }

        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            get
            {
                return m_assignedPopupDialog;
            }

            set
            {
                m_assignedPopupDialog = value;
                RaisePropertyChanged(nameof(AssignedPopupDialog));
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }


    /// <summary>
    /// Draws outlines over a DynamicGrid layout, using GridBrush for the color and GridThickness
    /// for the pen width.
    /// </summary>
    public class StatsTableGrid : DynamicGrid
    {
        public static readonly DependencyProperty GridBrushProperty =
            DependencyProperty.Register("GridBrush", typeof(Brush), typeof(StatsTableGrid), new PropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty GridThicknessProperty =
            DependencyProperty.Register("GridThickness", typeof(double), typeof(StatsTableGrid), new PropertyMetadata(0.4));


        public Brush GridBrush
        {
            get { return (Brush)GetValue(GridBrushProperty); }
            set { SetValue(GridBrushProperty, value); }
        }

        public double GridThickness
        {
            get { return (double)GetValue(GridThicknessProperty); }
            set { SetValue(GridThicknessProperty, value); }
        }


        /// <summary>
        /// Forces OnRender to run again after every arrange, because the outlines use the
        /// ActualWidth and ActualHeight values that arranging updates.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var size = base.ArrangeOverride(arrangeSize);
            InvalidateVisual();
            return size;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double[] gridColumns;
            double[] gridRows;

            {
                // Each array holds the start offset of a column or row as a running sum of the
                // sizes before it: widths 50, 30 and 20 give 0, 50 and 80.
                gridColumns = new double[ColumnDefinitions.Count];
                gridRows = new double[RowDefinitions.Count];

                var x = 0d;

                for (var i = 0; i < ColumnDefinitions.Count; i++)
                {
                    gridColumns[i] = x;
                    x += ColumnDefinitions[i].ActualWidth;
                }

                var y = 0d;

                for (var i = 0; i < RowDefinitions.Count; i++)
                {
                    gridRows[i] = y;
                    y += RowDefinitions[i].ActualHeight;
                }
            }

            {
                // The pen is half of GridThickness wide, so the default 0.4 strokes 0.2 units.
                var pen = new Pen(GridBrush, GridThickness / 2);

                dc.DrawRectangle(null, pen, new Rect(0, 0, RenderSize.Width, RenderSize.Height));
            }

            foreach (UIElement child in Children)
            {
                var column = GetColumn(child);
                var row = GetRow(child);

                // A child placed past the last column or row is logged and skipped, which keeps
                // the offset lookup inside the arrays.
                if (gridColumns.Length <= column)
                {
                    LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Column = {column} is out of possible range {gridColumns.Length}");
                    continue;
                }

                if (gridRows.Length <= row)
                {
                    LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Row = {row} is out of possible range {gridRows.Length}");
                    continue;
                }

                {
                    var pen = new Pen(GridBrush, GridThickness / 2);

                    // Each outline starts at the cell's corner but takes the child's own rendered
                    // size, so a child smaller than its cell gets a smaller box.
                    dc.DrawRectangle(null, pen, new Rect(new Point(gridColumns[GetColumn(child)], gridRows[GetRow(child)]), child.RenderSize));
                }
            }

            base.OnRender(dc);
        }
    }
}
