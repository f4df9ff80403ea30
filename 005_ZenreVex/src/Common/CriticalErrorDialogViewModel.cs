using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class CriticalErrorDialogViewModel : ObservableObject
    {
        public string ErrorTitle { get; set; }
        public string StackTrace { get; set; }

        /// <summary>
        /// Shows the exception's message as the title and the whole exception (type, message,
        /// stack and inner exceptions) as the text to copy.
        /// </summary>
        public CriticalErrorDialogViewModel(System.Exception exception)
        {
            ErrorTitle = exception?.Message;
            StackTrace = exception?.ToString();
        }

        /// <summary>
        /// A new RelayCommand is built on every read of this property, so bindings each get their
        /// own instance.
        /// </summary>
        public ICommand CopyCommand => new RelayCommand(Copy);

        private bool isCopied;
        public bool IsCopied
        {
            get => isCopied;
            set
            {
                isCopied = value;
                RaisePropertyChanged(nameof(IsCopied));
            }
        }

        private void Copy()
        {
            // Copies the full stack trace so the user can paste it elsewhere; IsCopied then flips
            // true and stays true for the life of this view model.
            System.Windows.Clipboard.SetText(StackTrace);
            IsCopied = true;
        }
    }
}
