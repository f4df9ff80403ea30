/*
 * Opens a filter editor window for a given filter, in one of two ways. ShowEditor opens the window
 * without blocking and brings it to the front once it has loaded. ShowEditorDialog opens a modal,
 * topmost window with the view model in dialog mode. When the window closes it returns the view
 * model's DialogResult.
 */
using Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public class FilterEditorSevice : IMultiEntityEditorService<Filter>
	{
		public void ShowEditor( Filter entity )
		{
			FilterEditorWindow window;

			var viewModel = new FilterEditorViewModel( entity );
			window = new FilterEditorWindow
					 {
						 DataContext = viewModel
					 };

			WindowPositionHelper.SetOpenNearMouseToFitMonitor( window, true );
			window.Loaded += ( s, e ) => window.Activate();

			window.Show();
		}


		public Filter ShowEditorDialog( Filter filterToEdit )
		{
			FilterEditorViewModel viewModel;
			FilterEditorWindow window;

			viewModel = new FilterEditorViewModel( filterToEdit )
						{
							IsInDialogMode = true
						};

			window = new FilterEditorWindow
					 {
							DataContext = viewModel,
							Topmost = true,
					 };

			WindowPositionHelper.SetOpenNearMouseToFitMonitor( window, true );
			// Subscribed before ShowDialog, which blocks until the window closes, so the view
			// model's success signal is what closes the modal window.
			viewModel.DialogSuccess += window.Close;

			window.ShowDialog();
			return viewModel.DialogResult;
		}
	}
}
