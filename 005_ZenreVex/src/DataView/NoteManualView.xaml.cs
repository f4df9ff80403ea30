/*
 * Shows one note in an editable box along with the date it was written, using a
 * NoteDocumentConverter built for the player to translate between the note's stored NoteBoxData
 * and the box's document. The constructor loads the stored data into the box, and GetNote writes
 * the edited document back into the same Note.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public partial class NoteManualView : UserControl
    {
        public static BrushCache NotesBrushCache = new BrushCache();

        private Note _note;
        private PlayerAliasKey _noteGroupPlayer;

        public NoteManualView(Note note, PlayerAliasKey player, double fontSize, double oneCharWidth)
        {
            InitializeComponent();
            Note = note;
            Player = player;

            NoteBox.FontSize = fontSize;
            // The width of one character becomes the box's minimum width, so even an empty note
            // keeps a visible editing area.
            NoteBox.MinWidth = oneCharWidth;
            NoteBox.SetDocument(new NoteDocumentConverter(player).Convert(note.NoteBoxData));
            // Day.month.year with a 24-hour clock time.
            TextBlockDate.Text = note.DateWritten.ToString("dd.MM.yyyy HH:mm");
        }

        public Note Note
        {
            get { return this._note; }
            set { this._note = value; }
        }

        public PlayerAliasKey Player
        {
            get { return this._noteGroupPlayer; }
            set { this._noteGroupPlayer = value; }
        }

        public bool ShowSeparator
        {
            set
            {
                this.Separator.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Note GetNote()
        {
            // Overwrites NoteBoxData on the held Note itself, so the caller gets back the same
            // instance it passed in, now changed.
            this.Note.NoteBoxData = new NoteDocumentConverter(this.Player).Convert(this.NoteBox.Document);
            return this.Note;
        }
    }
}
