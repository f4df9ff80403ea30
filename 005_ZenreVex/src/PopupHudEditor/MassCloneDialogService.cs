/*
 * Opens the mass clone dialog for the given filters list and returns its result. A
 * MassCloneDialogWindowViewModel wraps the list and a fresh result. An OkCancelDialogView bound to
 * that view model hosts a MassCloneDialogView bound to its Content, capped at 780 high, and
 * DialogService shows the pair.
 */
using Common;
using ZenreVex.Common;
using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogService : IMassCloneDialogService
    {
        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            var contentView = new MassCloneDialogWindowViewModel(filters, new MassCloneDialogResult());

            return new DialogService().ShowDialog
            (
                contentView, new OkCancelDialogView
                {
                    DataContext = contentView,
                    Content = new MassCloneDialogView
                    {
                        DataContext = contentView.Content
                    },
                    MaxHeight = 780
                }
            );
        }
    }
}
