using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Small window to write a note of a note group on the player, with the hand attached. Adding
    /// the note closes the window and calls noteAdded.
    /// </summary>
    public class CustomNoteWindow : Window
    {
        private readonly PlayerAliasKey _player;
        private readonly NoteGroup _noteGroup;
        private readonly Hand _hand;
        private readonly Action _noteAdded;
        private readonly TextBox _textBox;

        public CustomNoteWindow(PlayerAliasKey player, NoteGroup noteGroup, Hand hand, Action noteAdded)
        {
            _player = player;
            _noteGroup = noteGroup;
            _hand = hand;
            _noteAdded = noteAdded;

            Title = noteGroup.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            Topmost = true;

            _textBox = new TextBox { MinWidth = 250, MinHeight = 60, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap };
            var addButton = new Button { Content = "Add", IsDefault = true, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            addButton.Click += (s, e) => AddNote();

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(_textBox);
            panel.Children.Add(addButton);
            Content = panel;

            Loaded += (s, e) => _textBox.Focus();
        }

        private void AddNote()
        {
            Workflow.Get<QuickNotesService>().AddQuickNote(_player, _noteGroup, _textBox.Text, _hand);
            Close();
            _noteAdded?.Invoke();
        }
    }
}
