using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObteTia;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A popup: one tab per stat page of the popup, each page built for the given player data.
    /// </summary>
    public class PopupViewLogical : FrameworkElementLogical
    {
        public PopupViewLogical(Popup popup, StatisticsViewData data, StatisticsViewContext context)
        {
            Popup = popup;

            foreach (var statPage in popup?.StatPages ?? Enumerable.Empty<StatPage>())
                AddLogicalChild(new StatPageViewLogical(statPage, data, context));
        }

        public Popup Popup { get; set; }

        public override FrameworkElement GetRootView()
        {
            return SetProperties(new MaterialTabControl());
        }

        /// <summary>
        /// Each page becomes a tab headed by the page title.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            var header = (ManualTreeHelper.GetLogicalView(child) as StatPageViewLogical)?.Header;
            ((TabControl)rootView).Items.Add(new TabItem { Header = header, Content = child });
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            var tabControl = (TabControl)rootView;
            var tab = tabControl.Items.OfType<TabItem>().FirstOrDefault(x => x.Content == child);
            if (tab != null)
                tabControl.Items.Remove(tab);
        }

        public override System.Collections.Generic.IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return ((TabControl)rootView).Items.OfType<TabItem>().Select(x => x.Content).OfType<FrameworkElement>();
        }
    }
}
