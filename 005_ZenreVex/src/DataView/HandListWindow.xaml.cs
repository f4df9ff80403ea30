/*
 * Window that shows a given list of hands: once the XAML is loaded, its whole content is replaced
 * by a list view built from those hands.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObteTia;


namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for HandListWindow.xaml
    /// </summary>
    public partial class HandListWindow : MaterialWindow
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            InitializeComponent();
            this.Content = HandList.HandListView.Create(hands);
        }
    }
}
