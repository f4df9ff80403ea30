using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Cells of the 13x13 preflop chart. A cell is numbered row * 13 + column, where index 0 is the
    /// ace and 12 the deuce: pairs lie on the diagonal, suited hands above it (row = high card)
    /// and offsuit hands below it (row = low card). So AA is 0, AKs 1 and AKo 13.
    /// </summary>
    public static class PreflopDiagramHelper
    {
        public const int CellsInRow = 13;

        private const string Ranks = "AKQJT98765432";

        public static int GetCellNmb(int row, int column)
        {
            return row * CellsInRow + column;
        }

        /// <summary>
        /// "AA", "AKs" or "AKo".
        /// </summary>
        public static string ToPreflopCellAbbr(this int cellNmb)
        {
            var row = cellNmb / CellsInRow;
            var column = cellNmb % CellsInRow;

            if (row == column)
                return new string(Ranks[row], 2);

            return row < column
                ? $"{Ranks[row]}{Ranks[column]}s"
                : $"{Ranks[column]}{Ranks[row]}o";
        }

        /// <summary>
        /// Cell of a hand given as "AA", "AKs" or "AKo"; a two-rank text without a suffix counts as
        /// offsuit.
        /// </summary>
        public static int GetCellNmbFromAJs(string abbr)
        {
            if (abbr == null || abbr.Length < 2)
                throw new ArgumentException($"Can't read preflop cell from '{abbr}'", nameof(abbr));

            var high = Ranks.IndexOf(char.ToUpperInvariant(abbr[0]));
            var low = Ranks.IndexOf(char.ToUpperInvariant(abbr[1]));
            if (high < 0 || low < 0)
                throw new ArgumentException($"Can't read preflop cell from '{abbr}'", nameof(abbr));

            if (high > low)
            {
                var t = high;
                high = low;
                low = t;
            }

            if (high == low)
                return GetCellNmb(high, high);

            var isSuited = abbr.Length > 2 && char.ToLowerInvariant(abbr[2]) == 's';
            return isSuited ? GetCellNmb(high, low) : GetCellNmb(low, high);
        }

        /// <summary>
        /// Number of card combinations of the cell: 6 for a pair, 4 for suited and 12 for offsuit.
        /// </summary>
        public static int GetCellWeight(int cellNmb)
        {
            var row = cellNmb / CellsInRow;
            var column = cellNmb % CellsInRow;

            if (row == column)
                return 6;

            return row < column ? 4 : 12;
        }

        /// <summary>
        /// Rank labels along the top row and the left column of a 14x14 chart grid.
        /// </summary>
        public static void SetAdorners(Grid grid, PreflopDiagramSize size)
        {
            while (grid.ColumnDefinitions.Count < CellsInRow + 1)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            while (grid.RowDefinitions.Count < CellsInRow + 1)
                grid.RowDefinitions.Add(new RowDefinition());

            var fontSize = Math.Max(6, size.Edge / (CellsInRow + 1) * 0.6);
            for (var i = 0; i < CellsInRow; i++)
            {
                grid.Children.Add(CreateLabel(Ranks[i].ToString(), fontSize, i + 1, 0));
                grid.Children.Add(CreateLabel(Ranks[i].ToString(), fontSize, 0, i + 1));
            }
        }

        private static TextBlock CreateLabel(string text, double fontSize, int column, int row)
        {
            var label = new TextBlock
            {
                Text = text,
                FontSize = fontSize,
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                IsHitTestVisible = false
            };
            Grid.SetColumn(label, column);
            Grid.SetRow(label, row);
            return label;
        }
    }
}
