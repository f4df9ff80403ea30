using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Builds popup windows from logical popups.
    /// </summary>
    public static class ManualPopupHelper
    {
        /// <summary>
        /// Builds the views of the popup below rootView (already built for rootLogical) and selects
        /// the tab selectedTabIndex when the popup shows tabs.
        /// </summary>
        public static void InitializePopup(FrameworkElement rootView, FrameworkElementLogical rootLogical, PopupViewLogical popup, int selectedTabIndex)
        {
            foreach (var child in rootLogical.Children.ToList())
            {
                var childView = ManualTreeHelper.BuildVisualTree(rootView, child, rootLogical);
                if (childView != null)
                    rootLogical.AddChild(rootView, childView);
            }

            rootLogical.IsInitialized = true;
            SelectTab(popup.RootView, selectedTabIndex);
        }

        /// <summary>
        /// Opens the player's main popup: the popup of the profile built for the player's data, in a
        /// window that is marked as the player's main popup and saves the notes edited in it when
        /// it closes.
        /// </summary>
        public static Window OpenMainPopup(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile, int selectedTabIndex)
        {
            var mainPopupLogical = new MainPopupLogical(data, context, popupProfile);
            var view = ManualTreeHelper.BuildVisualTree(null, mainPopupLogical, null);
            SelectTab(view, selectedTabIndex);

            var window = new PopupWindow(0, 0)
            {
                Content = view,
                Title = data.PlayerAliasKeyTitle
            };
            window.ToMoveWindowByLeftMouse().ToPinOnRightClick();

            PopupHelper.SetIsMainPopup(window, true);
            PopupHelper.SetPlayerAliasKey(window, data.PlayerAliasKey);
            SaveNotesInWindowHelper.SetEnabled(window, true);
            SaveNotesInWindowHelper.SetPlayer(window, data.PlayerAliasKey);

            window.Show();
            return window;
        }

        private static void SelectTab(FrameworkElement view, int selectedTabIndex)
        {
            if (view is TabControl tabControl && selectedTabIndex >= 0 && selectedTabIndex < tabControl.Items.Count)
                tabControl.SelectedIndex = selectedTabIndex;
        }
    }
}
