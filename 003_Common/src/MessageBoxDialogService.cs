/*
 * Shows modal WPF message boxes under one fixed caption, offering yes/no/cancel, yes/no or only OK
 * buttons, and returns which button closed the box where the caller needs it.
 */
using System.Windows;

namespace Common
{
    public class MessageBoxDialogService : IMessageDialogService
    {
        public System.Windows.MessageBoxResult ShowYesNoCancelDialog(string msg, bool isWarning = false)
        {
            return System.Windows.MessageBox.Show(msg, "CalsaLia", System.Windows.MessageBoxButton.YesNoCancel);
        }

        public System.Windows.MessageBoxResult ShowYesNoDialog(string msg)
        {
            return System.Windows.MessageBox.Show(msg, "CalsaLia", System.Windows.MessageBoxButton.YesNo);
        }

        public void ShowOkDialog(string msg)
        {
            System.Windows.MessageBox.Show(msg, "CalsaLia");
        }
    }
}
