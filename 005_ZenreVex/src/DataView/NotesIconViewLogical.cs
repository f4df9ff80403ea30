using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ObteTia;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Notes icon cell: a small "N" badge, highlighted when the player has notes; clicking it opens
    /// the player's last hands with the quick note menu.
    /// </summary>
    public class NotesIconViewLogical : FrameworkElementLogical
    {
        public const int MaxHandsCount = 50;

        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;

        public NotesIconViewLogical(StatisticsViewData data, StatisticsViewContext context)
        {
            _data = data;
            _context = context;
        }

        public override FrameworkElement GetRootView()
        {
            var hasNotes = _data.PlayerNotes?.Notes != null && _data.PlayerNotes.Notes.Count > 0;
            var icon = new Border
            {
                Background = hasNotes ? Brushes.Gold : new SolidColorBrush(Color.FromArgb(0x80, 0x80, 0x80, 0x80)),
                CornerRadius = new CornerRadius(2),
                Padding = new Thickness(3, 0, 3, 0),
                Cursor = Cursors.Hand,
                Child = new TextBlock { Text = "N", FontSize = 10, Foreground = Brushes.Black }
            };

            icon.MouseLeftButtonUp += (s, e) => OpenLastHands();
            return SetProperties(icon);
        }

        private void OpenLastHands()
        {
            new MaterialWindow
            {
                Title = _data.PlayerAliasKeyTitle,
                Content = new LastHandsDialogView(_data.PlayerAliasKey, MaxHandsCount, _context.NoteGroups),
                SizeToContent = SizeToContent.WidthAndHeight
            }.Show();
        }
    }
}
