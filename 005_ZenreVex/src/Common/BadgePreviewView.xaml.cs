/*
 * Keeps a live preview of a badge: on each data context change, and on each property change of the
 * view model, its font options or its border, it rebuilds the preview from a clone of the model.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public partial class BadgePreviewView : UserControl
    {
        /// <summary>
        /// Casts the current DataContext, so it assumes the control is bound to a
        /// Config.BadgeViewModel.
        /// </summary>
        private Config.BadgeViewModel ViewModel => this.DataContext.Cast<Config.BadgeViewModel>();

        public BadgePreviewView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The preview is drawn right away, so the control shows the badge before any property
            // changes.
            Preview();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.FontOptions.PropertyChanged += FontOptions_PropertyChanged;
            ViewModel.Border.PropertyChanged += Border_PropertyChanged;
        }


        private void Preview()
        {
            // The logical view is built from the clone returned by CloneByProto rather than from
            // ViewModel.Model itself.
            var singleData = ViewModel.Model.CloneByProto();

            var view = new DataView.BadgeViewLogical(ViewModel.GetModel(singleData));
            // Replacing RootBorder.Child drops the previous preview, so each call leaves exactly
            // one view shown.
            RootBorder.Child = view.GetRootView();
        }


        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Preview();
        }

        private void FontOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Preview();
        }

        private void Border_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Preview();
        }
    }

}
