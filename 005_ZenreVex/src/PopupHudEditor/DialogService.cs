using System;
using System.Windows;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Shows a dialog view model in a modal window and gives back its result. The result of a
    /// window is kept in the attached DialogResult property, since a window's own DialogResult can
    /// be set only while it is shown modally.
    /// </summary>
    public class DialogService
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(DialogService), new PropertyMetadata(null));

        public static void SetDialogResult(Window window, bool? value)
        {
            window.SetValue(DialogResultProperty, value);
        }

        public static bool? GetDialogResult(Window window)
        {
            return (bool?)window.GetValue(DialogResultProperty);
        }

        /// <summary>
        /// Opens view (a window, or any element put into a new window) over viewModel and blocks
        /// until it closes. DialogSuccess closes it with the view model's DialogResult as the result;
        /// DialogCanceled or closing it any other way gives default(T).
        /// </summary>
        public T ShowDialog<T>(IDialogViewModel<T> viewModel, object view, Window owner = null)
        {
            var window = view as Window ?? new Window
            {
                Content = view,
                DataContext = viewModel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false
            };

            if (owner != null)
                window.Owner = owner;

            Action onSuccess = () =>
            {
                SetDialogResult(window, true);
                window.Close();
            };
            Action onCancel = () =>
            {
                SetDialogResult(window, false);
                window.Close();
            };

            viewModel.DialogSuccess += onSuccess;
            viewModel.DialogCanceled += onCancel;
            try
            {
                window.ShowDialog();
            }
            finally
            {
                viewModel.DialogSuccess -= onSuccess;
                viewModel.DialogCanceled -= onCancel;
            }

            return GetDialogResult(window) == true ? viewModel.DialogResult : default(T);
        }
    }
}
