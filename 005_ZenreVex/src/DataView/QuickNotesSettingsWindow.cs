using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Editor of the preset quick notes of a note group; its DataContext is a
    /// QuickNotesSettingsViewModel, saved when the window closes.
    /// </summary>
    public class QuickNotesSettingsWindow : Window
    {
        private string _noteGroupName;

        public QuickNotesSettingsWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            MinWidth = 300;

            var list = new ItemsControl();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("QuickNotes.Items"));
            Content = new ScrollViewer { Content = list, Margin = new Thickness(8), VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

            Closing += (s, e) => (DataContext as QuickNotesSettingsViewModel)?.Save();
        }

        public string NoteGroupName
        {
            get => _noteGroupName;
            set
            {
                _noteGroupName = value;
                Title = value;
            }
        }
    }
}
