using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Modal dialog to pick one stored entity by name.
    /// </summary>
    public static class SearchMultiEntityDialogService
    {
        /// <summary>
        /// The chosen entity, or null when the dialog is cancelled or closed. Entities hidden in the
        /// editor are not offered.
        /// </summary>
        public static T ShowSearchDialog<T>() where T : MultiEntity
        {
            var viewModel = new SearchMultiEntityDialogViewModel<T>(
                Workflow.Get<Repository<T>>().ListObjects.Where(x => !x.IsHiddenInEditor));

            var window = new SearchMultiEntityDialogWindow
            {
                DataContext = viewModel,
                Owner = Application.Current?.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            var isSuccess = false;
            viewModel.DialogSuccess += () =>
            {
                isSuccess = true;
                window.Close();
            };
            viewModel.DialogCanceled += window.Close;

            window.ShowDialog();

            return isSuccess ? viewModel.DialogResult : null;
        }

        public static Filter ShowFilterSearchDialog()
        {
            return ShowSearchDialog<Filter>();
        }
    }
}
