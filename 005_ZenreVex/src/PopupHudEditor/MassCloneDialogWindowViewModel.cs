using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// OK/Cancel frame around the mass clone dialog: OK gives the dialog's settings as the result
    /// when they are valid, Cancel gives none.
    /// </summary>
    public class MassCloneDialogWindowViewModel : ObservableObject, IDialogViewModel<MassCloneDialogResult>
    {
        public event Action DialogSuccess;

        public event Action DialogCanceled;

        public MassCloneDialogWindowViewModel(List<int> filters, MassCloneDialogResult initialDialogResult)
        {
            Content = new MassCloneDialogViewModel(filters, initialDialogResult);
        }

        public MassCloneDialogViewModel Content { get; }

        public MassCloneDialogResult DialogResult { get; private set; }

        public ICommand OkCommand => new RelayCommand(OkExecute, () => Content.Error == null);

        public ICommand CancelCommand => new RelayCommand(() => DialogCanceled?.Invoke());

        private void OkExecute()
        {
            DialogResult = Content.GetModel();
            DialogSuccess?.Invoke();
        }
    }
}
