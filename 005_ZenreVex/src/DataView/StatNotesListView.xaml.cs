/*
 * Shows the notes for one player alias and one filter id as a list of editable note views, and
 * keeps one empty box available for typing. After any edit it writes the notes back when the
 * parent window closes. On load, the stored notes are queued through the dispatcher at background
 * priority. Saving replaces this filter's notes with the non-empty ones shown, then publishes a
 * saved event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.ComponentModel;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для StatNotesListView.xaml
    /// </summary>
    public partial class StatNotesListView : UserControl
    {
        private readonly int _filterId;
        private readonly StatisticsViewData _statisticsViewData;
        private readonly StatisticsViewContext _statisticsViewContext;
        private readonly double _fontSize;
        private readonly double _oneCharWidth;
        private List<Note> _subscribedNotes;
        private PlayerAliasKey _playerAlias;
        public bool RequiresSave;
        public NoteManualView LastFocusedNoteView;

        public IEnumerable<NoteManualView> NoteViews => NotesItemsControl.Items.OfType<NoteManualView>();

        /// <summary>
        /// The handler detaches itself, so notes are not added again and Closing is not hooked
        /// twice if the control reloads.
        /// </summary>
        private void LoadData(object sender, RoutedEventArgs e)
        {
            _subscribedNotes.ForEach(AddExternalNote);
            this.FindParentWindow().Closing += OnClosing;
            this.Loaded -= LoadData;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (RequiresSave)
                SaveNotes();
        }

        public NoteManualView AddNote(Note note)
        {
            return InsertNote(note, NoteViews.Count());
        }

        public NoteManualView InsertNote(Note note, int index)
        {
            var noteView = new NoteManualView(note, _playerAlias, _fontSize, _oneCharWidth).AlignLeftTop();
            noteView.NoteBox.IsEmptyChanged += OnEmptyChanged;
            NotesItemsControl.Items.Insert(index, noteView);
            noteView.NoteBox.TextChanged += (s, e) => { RequiresSave = true; };
            noteView.NoteBox.GotFocus += (s, e) => { LastFocusedNoteView = noteView; };
            // Each insert turns on one separator: the view before the new one gets it, or, at the
            // top of a non-empty list, the new view does. Inserting at 0 ahead of one note marks
            // the new view; appending at 2 marks the view at 1.
            var preNoteView = NoteViews.ElementAtOrDefault(index - 1);
            if (preNoteView != null)
                preNoteView.ShowSeparator = true;
            else if (NoteViews.ElementAtOrDefault(index + 1) != null)
                noteView.ShowSeparator = true;
            noteView.Loaded += OnNoteViewLoaded;
            noteView.NoteBox.HorizontalAlignment = HorizontalAlignment.Left;
            return noteView;
        }

        private void OnNoteViewLoaded(object sender, RoutedEventArgs e)
        {
            NoteManualView v = (NoteManualView) sender;
            v.NoteBox.AdjustMinWidthToHandViews();
            v.Loaded -= OnNoteViewLoaded;
        }

        private void OnEmptyChanged(NoteBox sender)
        {
            // When no box is left empty, a new empty note goes to the top, so there is always
            // somewhere to type.
            if (NoteViews.All(x => !x.NoteBox.IsEmpty))
                InsertNote(CreateEmptyNote(), 0);
        }

        public Note CreateEmptyNote()
        {
            return new Note
            {
                FilterId = _filterId
            };
        }

        public bool HasEmptyNoteBox() => NoteViews.Any(x => x.NoteBox.IsEmpty);

        public void SaveNotes()
        {
            PlayerNotes playerNotes = PlayerAliasNotesProvider.GetNotes(_playerAlias);
            // This filter's stored notes are removed first so the save does not duplicate them;
            // notes for other filters are untouched.
            playerNotes.Notes.RemoveAll(x => x.FilterId == _filterId);
            playerNotes.Notes.AddRange(GetNotes());
            PlayerAliasNotesProvider.SaveNotes(playerNotes);
            global::Common.Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Publish(new NotesSavedEventArgs { Player = _playerAlias, PlayerNotes = playerNotes, FilterId = _filterId });
        }

        public IEnumerable<Note> GetNotes() => NoteViews.Where(x => !x.NoteBox.IsEmpty).Select(x => x.GetNote());

        public NoteManualView GetNoteViewWithCaret() => NoteViews.FirstOrDefault(x => x.NoteBox.IsFocused);

        private void AddExternalNote(Note note)
        {
            DispatcherHelper.Invoke(() => AddNote(note), DispatcherPriority.Background);
        }
    }
}
