using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Asks how the given filters are to be cloned; null when the dialog is cancelled.
    /// </summary>
    public interface IMassCloneDialogService
    {
        MassCloneDialogResult ShowDialog(List<int> filters);
    }
}
