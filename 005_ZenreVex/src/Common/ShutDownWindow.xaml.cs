/*
 * Window whose layout comes from its XAML markup, loaded by InitializeComponent.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public partial class ShutDownWindow : Window
    {
        public ShutDownWindow()
        {
            InitializeComponent();
        }
    }
}
