/*
 * Code-behind that only loads the view's XAML-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public partial class ConfigView : UserControl
    {
        public ConfigView()
        {
            InitializeComponent();
        }
    }
}
