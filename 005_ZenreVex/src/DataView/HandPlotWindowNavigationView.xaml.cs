/*
 * Code-behind for a user control whose layout comes entirely from XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace ZenreVex.DataView
{
    public partial class HandPlotWindowNavigationView : UserControl
    {
        public HandPlotWindowNavigationView()
        {
            InitializeComponent();
        }
    }
}
