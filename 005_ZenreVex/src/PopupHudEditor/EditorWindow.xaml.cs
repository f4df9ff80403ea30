/*
 * Code-behind for the editor window. It routes clicks on table cells into the root stat page's
 * selection and maps keys to the view model's undo and redo and to the focused table's copy, cut,
 * paste and clear commands. It also lets two thumbs resize the properties and filters panels,
 * saving each width to the shared config when a drag ends. The key handler expects DataContext to
 * be an EditorViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ObteTia;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for EditorWindow.xaml
	/// </summary>
	public partial class EditorWindow : MaterialWindow
	{
		/// <summary>
		/// Lower bound that the drag handlers keep for both panels' Width and MaxWidth.
		/// </summary>
		private const double MinPanelWidth = 325;

		static EditorWindow()
		{
			// Hooked in the static constructor, so it is added once per process however many
			// windows are created.
			AppDomain.CurrentDomain.ProcessExit += (s, e) => GCHelper.CollectAndLog();
		}

		public EditorWindow()
		{
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// A click selects a cell through the selection of the root tab (which owns the selection of
		/// every table in it): Ctrl+click adds it to the selection or takes it out, Shift+click selects
		/// the rectangle from the last clicked cell; the cell's own toggle is skipped.
		/// </summary>
		private void Cell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Clicks on elements not bound to a cell view model pass through untouched.
			if (!(((FrameworkElement)sender).DataContext is StatsTableCellViewModel cell))
				return;

			var modifiers = Keyboard.Modifiers;
			// Modifiers are compared with ==, so Ctrl+Shift+click counts as a plain click. With no
			// root StatPageViewModel, nothing is selected, but the click is still marked handled.
			cell.FindRootParent<StatPageViewModel>()?.OnSelectionInitiated(
				new SelectionInitiatedArgs(cell, modifiers == ModifierKeys.Control, modifiers == ModifierKeys.Shift, false));
			// Handling the preview event keeps the click from reaching the cell's own toggle.
			e.Handled = true;
		}

		private void newTableButton_Click(object sender, RoutedEventArgs e)
		{
			newTablePopup.IsOpen = true;
		}

		private void EditorViewRoot_PreviewKeyDown(object sender, RoutedEventArgs e)
		{
			// Ordinary text boxes keep their own keys. Only text boxes bound to a
			// TextCellContentViewModel still get the editor shortcuts.
			if (e.OriginalSource is TextBox && !(e.OriginalSource.Cast<FrameworkElement>().DataContext is TextCellContentViewModel))
			{
				return;
			}

			EditorViewModel viewModel = DataContext as EditorViewModel;
			var keyEvent = e as KeyEventArgs;
			Key key = keyEvent.Key;

			if (Keyboard.Modifiers == ModifierKeys.Control && key == Key.Z)
			{
				if (viewModel.UndoCommand.CanExecute(null))
				{
					viewModel.UndoCommand.Execute(null);
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Control && key == Key.Y)
			{
				if (viewModel.RedoCommand.CanExecute(null))
				{
					viewModel.RedoCommand.Execute(null);
				}
			}

			// Clipboard and clear keys act only when the selected popup's page has a focused
			// table, and each command runs only if CanExecute allows.
			if (viewModel.SelectedPopup?.SelectedStatPage?.FocusedStatsTable != null)
			{
				if ((Keyboard.Modifiers == ModifierKeys.Control) && (keyEvent.Key == Key.C))
				{
					if (viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute(null))
					{
						viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute(null);
					}
				}
				else if ((Keyboard.Modifiers == ModifierKeys.Control) && (keyEvent.Key == Key.X))
				{
					if (viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute(null))
					{
						viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute(null);
					}
				}
				else if ((Keyboard.Modifiers == ModifierKeys.Control) && (keyEvent.Key == Key.V))
				{
					if (viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute(null))
					{
						viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute(null);
					}
				}
				else if (keyEvent.Key == Key.Delete)
				{
					if (viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute(null))
					{
						viewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute(null);
					}
				}
			}

			// Delete is checked again outside the table block. With a focused table, one press
			// runs ClearCommand and also DeleleSelectedItemsCommand on RootPopup's page.
			if (keyEvent.Key == Key.Delete)
			{
				viewModel.RootPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
			}
		}

		private void PropertiesPanel_Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// A rightward drag shrinks this panel. For example, MaxWidth 400 with a change of +100
			// gives 300, which is clamped to 325. A NaN (auto) Width is left alone.
			PropertiesView.MaxWidth = Math.Max(MinPanelWidth, PropertiesView.MaxWidth - e.HorizontalChange);

			if (!double.IsNaN(PropertiesView.Width))
			{
				PropertiesView.Width = Math.Max(MinPanelWidth, Math.Min(PropertiesView.MaxWidth, PropertiesView.Width - e.HorizontalChange));
			}
		}

		private void FiltersPanel_Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// The sign is reversed from the properties panel, so a rightward drag widens the
			// filters tree.
			FiltersTreeView.MaxWidth = Math.Max(MinPanelWidth, FiltersTreeView.MaxWidth + e.HorizontalChange);

			if (!double.IsNaN(FiltersTreeView.Width))
			{
				FiltersTreeView.Width = Math.Max(MinPanelWidth, Math.Min(FiltersTreeView.MaxWidth, FiltersTreeView.Width + e.HorizontalChange));
			}
		}

		private void PropertiesPanel_Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			// Saved once when the drag ends rather than on every delta. An auto width is stored as
			// NaN.
			ConfigPopupHudEditor.I.PropertiesPanelWidth = PropertiesView.Width;
			ConfigPopupHudEditor.I.Save();
		}

		private void PropertiesPanel_Thumb_2_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			// Same as the properties panel, for the filters tree width.
			ConfigPopupHudEditor.I.FiltersTreeWidth = FiltersTreeView.Width;
			ConfigPopupHudEditor.I.Save();
		}
	}
}
