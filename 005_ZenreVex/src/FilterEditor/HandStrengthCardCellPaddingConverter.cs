/*
 * Computes a left-only padding for a hand strength card cell so that cells line up by tree depth.
 * The indent is the distance from the level of the cell's parent card to the deepest card level,
 * times IndentPerTreeLevel. Inside an expression panel, the panel's MaxCardsTreeLevel gives the
 * deepest level; otherwise it comes from all cards under the outermost card.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardCellPaddingConverter : MarkupConverter
    {
        public double IndentPerTreeLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cardCellVm = (HandStrengthCardCellViewModel) value;
            var panelVm = cardCellVm.FindRootParent<HandStrengthExpressionPanelViewModel>();
            
            // With MaxCardsTreeLevel 3, a parent card at level 1 and IndentPerTreeLevel 10, the
            // left padding is (3 - 1) * 10 = 20.
            if (panelVm != null && cardCellVm.ParentCard != null)
                return new Thickness((panelVm.MaxCardsTreeLevel - cardCellVm.ParentCard.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);

            if (cardCellVm.ParentCard != null && panelVm == null)
            {
                var rootParent = cardCellVm.FindRootParent<HandStrengthCardViewModel>();
                if (rootParent != null)
                    return new Thickness(
                        (rootParent.GetAllCards().MaxOrDefault(x => x.TreeLevel) - cardCellVm.ParentCard.TreeLevel) *
                        IndentPerTreeLevel, 0, 0, 0);
            }

            // A cell with no parent card, or one with neither a panel nor a root card above it,
            // gets zero padding.
            return new Thickness();
        }
    }
}
