/*
 * Hosts an editor window whose entity tree panel can be resized by dragging a thumb in the
 * window's content. The thumb's drag handler is attached once the window has loaded. Both parts
 * are looked up by name in the content each time they are read. Each drag adjusts the panel's
 * MaxWidth and Width with floors taken from the non-generic base's width constants.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common;
using ObteTia;

namespace ZenreVex.Common
{
	public class MultiEntityEditorWindow<T> : MultiEntityEditorWindow where T : MultiEntity
	{
		public MultiEntityEditorWindow()
		{
			Loaded += MultiEntityEditorWindow_OnLoaded;
		}

		#region Controls

		public Thumb EntitiesTreeThumb
		{
			get { return (Thumb)Content.Cast<FrameworkElement>().FindChild("PART_EntitiesTreeThumb"); }
		}

		public FrameworkElement EntitiesTree
		{
			get { return (FrameworkElement)Content.Cast<FrameworkElement>().FindChild("PART_EntitiesTree"); }
		}

		#endregion

		#region Fields

		public static readonly DependencyProperty TreePanelWidthProperty = 
			DependencyProperty.Register(
			"TreePanelWidth", 
			typeof(double), 
			typeof(MultiEntityEditorWindow<T>),
			new PropertyMetadata(EntitiesTreeDefaulWidth));

		#endregion

		#region Properties

		public double TreePanelWidth
		{
			get { return (double)GetValue(TreePanelWidthProperty); }
			set { SetValue(TreePanelWidthProperty, value); }
		}

		#endregion

		#region Methods

		private void MultiEntityEditorWindow_OnLoaded(object sender, RoutedEventArgs e)
		{
            // The named thumb is searched for only after loading, when the content tree has been
            // built; the content must be a FrameworkElement or the cast fails.
            EntitiesTreeThumb.DragDelta += EntitiesTreeThumb_OnDragDelta;
		}

        private void EntitiesTreeThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement resizingPanel = EntitiesTree;

            // MaxWidth follows the drag but never drops below the 250 default: from 300, a drag of
            // -100 gives 250 rather than 200. An infinite MaxWidth stays infinite.
            resizingPanel.MaxWidth = Math.Max(EntitiesTreeDefaulWidth, resizingPanel.MaxWidth + e.HorizontalChange);

            // A NaN Width means automatic sizing, so only an explicit Width is resized. It is
            // clamped between 150 and MaxWidth: from 200, a drag of -80 gives 150 rather than 120.
            if (!double.IsNaN(resizingPanel.Width))
                resizingPanel.Width = Math.Max(EntitiesTreeMinWidth, Math.Min(resizingPanel.MaxWidth, resizingPanel.Width + e.HorizontalChange));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

        }

        #endregion
	}

	public class MultiEntityEditorWindow : MaterialWindow
	{
		#region Properties

		public static double EntitiesTreeDefaulWidth { get { return 250; } }

		public static double EntitiesTreeMinWidth { get { return 150; } }

		#endregion

		#region Constructors

		public MultiEntityEditorWindow()
		{
		}

		#endregion
	}
}
