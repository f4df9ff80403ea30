/*
 * Opens editor windows for a MultiEntity type, pairing each window with a
 * MultiEntityEditorViewModel that builds per-entity view models through the supplied delegate. The
 * modeless path shows the window near the mouse and activates it once loaded. The dialog path
 * blocks in ShowDialog, closes the window when the view model raises DialogSuccess, and then
 * returns the view model's DialogResult.
 */
using System;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class MultiEntityEditorService<T, TViewModel> : IMultiEntityEditorService<T> where T : MultiEntity where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> viewModelConstructor;

        public MultiEntityEditorService(Func<T, TViewModel> viewModelConstructor)
        {
            this.viewModelConstructor = viewModelConstructor;
        }

        public void ShowEditor(int entityId)
        {
            var entity = entityId.GetEntity<T>();
            ShowEditor(entity);
        }

        public void ShowEditor(T entity)
        {
            var viewModel = new MultiEntityEditorViewModel<T, TViewModel>(entity, viewModelConstructor);

            var wnd = new MultiEntityEditorWindow<T>
            {
                Style = (Style)Application.Current.FindResource("MultiEntityEditorWindowStyle"),
                DataContext = viewModel,
            };

            WindowPositionHelper.SetOpenNearMouseToFitMonitor(wnd, true);
            // Activation waits for Loaded so the new window comes to the front only after it
            // exists on screen.
            wnd.Loaded += (s, e) => wnd.Activate();
            wnd.Show();
        }

        public T ShowEditorDialog(T entityToEdit)
        {
            // Dialog mode enables Ok, which reports the choice through DialogSuccess and DialogResult.
            var viewModel = new MultiEntityEditorViewModel<T, TViewModel>(entityToEdit, viewModelConstructor)
            {
                IsInDialogMode = true
            };

            var wnd = new MultiEntityEditorWindow<T>
            {
                Style = (Style)Application.Current.FindResource("MultiEntityEditorWindowStyle"),
                DataContext = viewModel,
                Topmost = true
            };

            WindowPositionHelper.SetOpenNearMouseToFitMonitor(wnd, true);
            // This must be wired before ShowDialog, which blocks until the window closes, so
            // DialogSuccess is what ends the blocking call.
            viewModel.DialogSuccess += wnd.Close;

            wnd.ShowDialog();

            // This is read only after ShowDialog returns, so it reflects how the dialog ended.
            return viewModel.DialogResult;
        }
    }
}
