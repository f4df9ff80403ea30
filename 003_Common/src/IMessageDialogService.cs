using System.Windows;

namespace Common
{
    /// <summary>
    /// Asks the user simple questions; registered in Workflow so view models need not show boxes
    /// themselves.
    /// </summary>
    public interface IMessageDialogService
    {
        MessageBoxResult ShowYesNoCancelDialog(string msg, bool isWarning = false);

        void ShowOkDialog(string msg);
    }
}
