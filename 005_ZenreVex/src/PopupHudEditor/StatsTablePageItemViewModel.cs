/*
 * Moves and resizes a stats-table page item. Any width or height change becomes padding spread
 * evenly over the table's cells, so the cells themselves are not resized. CanShift checks that the
 * padding stays positive for every cell except postflop diagram cells. Shift does not run that
 * check itself; it records the inverse move for undo and then applies the change.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTablePageItemViewModel : StatPageItemViewModel
    {
        #region Our private members

        private readonly StatsTableViewModel grid;
        private readonly UndoRedoManager undoRedoManager;
        private UndoTransaction undoTr;

        public StatsTablePageItemViewModel(ZenreVex.Model.StatPageItem model, StatsTableViewModel content, UndoRedoManager undoRedoManager, object parent)
            : base(model, content, undoRedoManager, parent)
        {
            grid = content;
            this.undoRedoManager = undoRedoManager;
        }

        #endregion

        public override bool CanShift(DeltaSize delta)
        {
            // A pure move changes no padding, so it is always allowed.
            if (delta.Width.IsAlmostZero() && delta.Height.IsAlmostZero())
                return true;

            var deltaPadding = getDeltaPadding(delta, grid.ColumnsCount, grid.RowsCount);

            return grid.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel))
                             .All(x => x.Padding.Shift(deltaPadding).IsPositive());
        }

        public override void Shift(DeltaSize delta)
        {
            // Registers the inverse shift (delta multiplied by -1) as the undo action before any
            // bounds are changed.
            undoRedoManager.Push<StatsTablePageItemViewModel>((x) => x.Shift(delta.GetMultiplied(-1)), this, "");

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;

            if (!delta.Width.IsAlmostZero() || !delta.Height.IsAlmostZero())
            {
                var deltaPadding = getDeltaPadding(delta, grid.ColumnsCount, grid.RowsCount);

                // Postflop diagram cells keep their padding, and every other cell takes an equal
                // share of the size change.
                grid.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel))
                          .ForEach(x => x.Padding = x.Padding.Shift(deltaPadding));

                if (!double.IsNaN(Bounds.Width))
                    Bounds.Width += delta.Width;

                // because Bounds.Height can be NaN
                if (!double.IsNaN(Bounds.Height))
                    Bounds.Height += delta.Height;
            }

            // Only the position is rounded; width and height keep the raw delta.
            Bounds.X = Bounds.X.Rounded();
            Bounds.Y = Bounds.Y.Rounded();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Thickness getDeltaPadding(DeltaSize a, int colsCount, int rowsCount)
        {
            var result = new Thickness();

            // When X is zero the left edge stayed put, so the width change goes to the right
            // padding; otherwise it goes to the left. Height likewise picks bottom or top by Y.
            if (!a.Width.IsAlmostZero())
                if (a.X.IsAlmostZero())
                    result = result.Shift(0, 0, a.Width, 0);
                else
                    result = result.Shift(a.Width, 0, 0, 0);

            if (!a.Height.IsAlmostZero())
                if (a.Y.IsAlmostZero())
                    result = result.Shift(0, 0, 0, a.Height);
                else
                    result = result.Shift(0, a.Height, 0, 0);

            // Horizontal sides are divided by the column count and vertical sides by the row
            // count, so a width gain of 30 on 3 columns adds 10 to each cell.
            return result.Divide(colsCount, rowsCount, colsCount, rowsCount);
        }
    }
}
