/*
 * Code-behind for a MaterialWindow whose content is defined entirely in its XAML.
 */
#region

using System.Windows;
using System.Windows.Controls;
using ObteTia;

#endregion

namespace ZenreVex.DataView
{
    public partial class HandPlotWindow : MaterialWindow
    {
        public HandPlotWindow()
        {
            InitializeComponent();
        }
    }
}
