/*
 * Computes the left padding for an operator in a hand strength expression the same way card cells
 * are padded: the deepest card tree level minus the level of the operator's nearest parent card,
 * times IndentPerTreeLevel. The deepest level comes from the enclosing expression panel when there
 * is one, else from all cards under the outermost card.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthOperatorPaddingConverter : MarkupConverter
    {
        public double IndentPerTreeLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var operatorVm = (HandStrengthCardOperatorViewModel) value;

            var rootParentVm = operatorVm.FindRootParent<HandStrengthExpressionPanelViewModel>();
            // FindParent rather than FindRootParent, so the indent follows the closest card that
            // contains the operator.
            var parentCard = operatorVm.FindParent<HandStrengthCardViewModel>();
            if (rootParentVm is null)
            {
                var rootParentOperator = operatorVm.FindRootParent<HandStrengthCardViewModel>();
                if (parentCard != null && rootParentOperator != null && rootParentVm is null)
                {
                    return new Thickness((operatorVm.FindRootParent<HandStrengthCardViewModel>().GetAllCards().MaxOrDefault(x => x.TreeLevel) -
                                          parentCard.TreeLevel) * IndentPerTreeLevel, 0, 0, 0);
                }
                
            }
            else if (parentCard != null)
                return new Thickness(
                    (rootParentVm.MaxCardsTreeLevel - parentCard.TreeLevel) *
                    IndentPerTreeLevel, 0, 0, 0);

            // Operators with no parent card, or with neither a panel nor a root card above them,
            // get zero padding.
            return new Thickness();
        }
    }
}
