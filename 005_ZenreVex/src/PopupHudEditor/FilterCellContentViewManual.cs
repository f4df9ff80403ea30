/*
 * A centered text block that shows the placeholder text "99" and takes its font options and
 * alignment from its data context through one-way bindings made at initialization.
 */
using System;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class FilterCellContentViewManual : TextBlock
    {
        #region dependecies

        StatCellContentViewModel<Filter> viewModel;
        /// <summary>
        /// Caches the first successful cast of DataContext; while the cast yields null, it is
        /// retried on each access.
        /// </summary>
        private StatCellContentViewModel<Filter> ViewModel => viewModel ?? (viewModel = DataContext as StatCellContentViewModel<Filter>);

        #endregion

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.AlignToCenter();
            Text = "99";
            // Source is the DataContext object present at initialization, so a later DataContext
            // change does not retarget these bindings.
            SetBinding(FontOptions.ValueProperty, new System.Windows.Data.Binding("FontOptions.Value") { Source = DataContext, Mode = System.Windows.Data.BindingMode.OneWay });
            SetBinding(HorizontalAlignmentProperty, new System.Windows.Data.Binding("HorizontalAlignment") { Source = DataContext, Mode = System.Windows.Data.BindingMode.OneWay });
            SetBinding(VerticalAlignmentProperty, new System.Windows.Data.Binding("VerticalAlignment") { Source = DataContext, Mode = System.Windows.Data.BindingMode.OneWay });
        }

    }
}
