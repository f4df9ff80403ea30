/*
 * Lists the notes of one note group as NoteManualView items and keeps an empty note available for
 * new input. When the control loads, it queues the initial notes through the dispatcher helper at
 * Background priority, queues MarkLoaded after them, inserts an empty note at the top, and
 * registers itself with the window's SaveNotesInWindowHelper. RequiresSave and GetNotes then
 * compare the non-empty views against InitialNotes, or read from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public partial class NotesContainerManualView : UserControl
    {
        private readonly double _fontSize;
        private readonly double _playerPopupMaterialMargin;
        private string _noteGroupTitle;
        private Guid _noteGroupId;
        private PlayerAliasKey _noteGroupPlayer;
        public List<Note> InitialNotes;
        public bool IsLoaded;

        public string NoteGroupTitle
        {
            get { return this._noteGroupTitle; }
            set { this._noteGroupTitle = value; }
        }

        public Guid NoteGroupId
        {
            get { return this._noteGroupId; }
            set { this._noteGroupId = value; }
        }

        public PlayerAliasKey Player
        {
            get { return this._noteGroupPlayer; }
            set { this._noteGroupPlayer = value; }
        }

        public IEnumerable<NoteManualView> NoteViews
        {
            get { return this.NotesItemsControl.Items.OfType<NoteManualView>(); }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the setup runs only once, even if the control is loaded again.
            this.Loaded -= this.OnLoaded;
            this.InitialNotes.ForEach(this.AddNoteDeferred);
            // MarkLoaded is queued after the notes, so GetNotes returns InitialNotes until this
            // point.
            ZenreVex.Common.DispatcherHelper.Invoke(new Action(this.MarkLoaded), DispatcherPriority.Background);
            this.InsertNoteView(this.CreateEmptyNote(), 0);
            SaveNotesInWindowHelper.GetInstance(UIElementExtensions.FindParentLogical<Window>(this)).AddNotesContainer(this);
        }

        private NoteManualView AddNote(Note note)
        {
            return this.InsertNoteView(note, this.NotesItemsControl.Items.Count);
        }

        /// <summary>
        /// A blank first view is the entry slot, so a quick note goes after it at index 1 and the
        /// blank stays on top. Otherwise the quick note becomes the new first item.
        /// </summary>
        private NoteManualView AddQuickNote(Note note)
        {
            NoteManualView firstView = this.NoteViews.FirstOrDefault();
            if (firstView == null)
            {
                return this.InsertNoteView(note, 0);
            }

            if (firstView.NoteBox.IsEmpty)
            {
                return this.InsertNoteView(note, 1);
            }

            return this.InsertNoteView(note, 0);
        }

        private NoteManualView InsertNoteView(Note note, int index)
        {
            NoteManualView view = new NoteManualView(note, this.Player, this._fontSize, this._playerPopupMaterialMargin);
            view.NoteBox.IsEmptyChanged += this.OnNoteBoxIsEmptyChanged;
            this.NotesItemsControl.Items.Insert(index, view);

            // For index 0, ElementAtOrDefault(-1) gives null. When inserting at 0 into [A], the
            // new view shows the separator; when appending after A, A shows it. In both cases the
            // separator sits between neighbouring views.
            NoteManualView previousView = this.NoteViews.ElementAtOrDefault(index - 1);
            if (previousView != null)
            {
                previousView.ShowSeparator = true;
            }
            else if (this.NoteViews.ElementAtOrDefault(index + 1) != null)
            {
                view.ShowSeparator = true;
            }

            view.Loaded += this.OnNoteViewLoaded;
            return view;
        }

        private void OnNoteViewLoaded(object sender, RoutedEventArgs e)
        {
            NoteManualView view = (NoteManualView)sender;
            // The width depends on the laid-out view, so it is adjusted on Loaded and the handler
            // is then removed so it runs once.
            view.NoteBox.AdjustMinWidthToHandViews();
            view.Loaded -= this.OnNoteViewLoaded;
        }

        private Note CreateEmptyNote()
        {
            return new Note { NoteGroupId = this.NoteGroupId, NoteGroupName = this.NoteGroupTitle };
        }

        private void OnNoteBoxIsEmptyChanged(NoteBox noteBox)
        {
            // Once no box is empty, a fresh blank note is inserted at the top.
            if (this.NoteViews.All(view => !view.NoteBox.IsEmpty))
            {
                this.InsertNoteView(this.CreateEmptyNote(), 0);
            }
        }

        /// <summary>
        /// Returns true when the count of filled views differs, a filled box is dirty, or a note's
        /// position has changed. Example: InitialNotes [A,B] with views [blank,B,A] gives filled
        /// [B,A]; the counts match, but B sits at 0 instead of 1, so the result is true.
        /// </summary>
        public bool RequiresSave()
        {
            List<NoteManualView> filledViews = this.NoteViews.Where(view => !view.NoteBox.IsEmpty).ToList();
            if (filledViews.Count != this.InitialNotes.Count)
            {
                return true;
            }

            foreach (NoteManualView view in filledViews)
            {
                if (view.NoteBox.IsDirty)
                {
                    return true;
                }

                if (filledViews.IndexOf(view) != this.InitialNotes.IndexOf(view.Note))
                {
                    return true;
                }
            }

            return false;
        }

        public IEnumerable<Note> GetNotes()
        {
            if (!this.IsLoaded)
            {
                return this.InitialNotes;
            }

            // The query runs lazily, so GetNote updates each Note only when the result is
            // enumerated. Empty boxes are left out.
            return this.NoteViews.Where(view => !view.NoteBox.IsEmpty).Select(view => view.GetNote());
        }

        private void OnQuickNoteAdded(QuickNoteAddedEventArgs args)
        {
            // Quick notes for other groups are ignored.
            if (this.NoteGroupId == args.NoteGroupId)
            {
                this.AddQuickNote(args.Note);
            }
        }

        private void AddNoteDeferred(Note note)
        {
            ZenreVex.Common.DispatcherHelper.Invoke(new Action(() => this.AddNote(note)), DispatcherPriority.Background);
        }

        private void MarkLoaded()
        {
            this.IsLoaded = true;
        }
    }
}
