/*
 * Tab control used as a popup window's main view. It adds a TabsPlacement dependency property that
 * defaults to TopLeft. When its template is applied, it hooks the template's close button up to
 * close the containing window. It also pins that window when the view model's context is marked as
 * a range research report.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ObteTia;

namespace ZenreVex.DataView
{
    public class MainPopupView : MaterialTabControl
    {
        public static readonly DependencyProperty TabsPlacementProperty;

        static MainPopupView()
        {
            TabsPlacementProperty = DependencyProperty.Register("TabsPlacement", typeof(PopupTabsPlacement), typeof(MainPopupView),
                new PropertyMetadata(PopupTabsPlacement.TopLeft));
        }

        public MainPopupView()
        {
        }

        /// <summary>
        /// Looked up from the template on each access, so it is null until the template has been
        /// applied.
        /// </summary>
        private Button CloseButton
        {
            get { return (Button)GetTemplateChild("PART_CloseButton"); }
        }

        private Button MinimizeButton
        {
            get { return (Button)GetTemplateChild("PART_MinimizeButton"); }
        }

        public PopupTabsPlacement TabsPlacement
        {
            get { return (PopupTabsPlacement)GetValue(TabsPlacementProperty); }
            set { SetValue(TabsPlacementProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Subscribes on each template application, so applying the template again adds another
            // handler.
            CloseButton.Click += OnCloseButtonClick;

            // DataContext is read only when the template is applied; if no MainPopupViewModel is
            // set by then, the window is not pinned.
            var viewModel = ObjectExtentions.Cast<MainPopupViewModel>(DataContext);
            var isRangeResearchReport = viewModel != null && viewModel.Context.IsRangeResearchReport;
            if (isRangeResearchReport)
                PinableWindowHelper.SetIsPinned(UIElementExtensions.FindParentWindow(this), true);
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            UIElementExtensions.FindParentWindow(this).Close();
        }
    }
}
