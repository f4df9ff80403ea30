/*
 * Builds the main statistics popup. The base class takes the popup settings from the profile, and
 * GetRootView creates a tabbed view bound to a view model over the same data and context. A
 * subscription made in the constructor listens for auto-imported hands and redraws the visual
 * tree.
 */
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика отображения основной статы в попапе
    /// </summary>
    public class MainPopupLogical : PopupViewLogical
    {
        public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
            : base(popupProfile.Popup, data, context)
        {
            Data = data;
            Context = context;

            // New hands of the player refresh the popup while it is open.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnAutoImportHandAdded);
        }

        public StatisticsViewData Data { get; set; }

        public StatisticsViewContext Context { get; set; }

        public override FrameworkElement GetRootView()
        {
            // The tab strip side follows the popup setting: the default value puts the tabs on
            // top, LeftTop puts them on the left, and any other value puts them at the bottom.
            return new MainPopupView
            {
                DataContext = new MainPopupViewModel(Data, Context),
                Background = Popup.Background.ToBrush(),
                TabsPlacement = Popup.TabsPlacement,
                TabStripPlacement = Popup.TabsPlacement == default(PopupTabsPlacement)
                    ? System.Windows.Controls.Dock.Top
                    : Popup.TabsPlacement == PopupTabsPlacement.LeftTop
                        ? System.Windows.Controls.Dock.Left
                        : System.Windows.Controls.Dock.Bottom,
                IsContentSwitchAnimated = false
            };
        }

        private void OnAutoImportHandAdded(Hand obj)
        {
            // Hands that arrive while auto-import is stopped are ignored.
            if (!AutoImportWorker.IsStarted)
            {
                return;
            }

            // Only a hand that contains the popup's player, matched by exact nickname, triggers a
            // redraw, and that update is queued through the dispatcher helper at Normal priority.
            if (obj.Players.Any(x => x.Nickname == Data.Nickname))
            {
                DispatcherHelper.Invoke(() => { ManualTreeHelper.UpdateVisualTree(this); }, DispatcherPriority.Normal);
            }
        }
    }
}
