using System;

namespace Common
{
    /// <summary>
    /// View model of a dialog: it raises DialogSuccess or DialogCanceled to end the dialog, and
    /// DialogResult holds what was chosen.
    /// </summary>
    public interface IDialogViewModel<T>
    {
        event Action DialogSuccess;

        event Action DialogCanceled;

        T DialogResult { get; }
    }
}
