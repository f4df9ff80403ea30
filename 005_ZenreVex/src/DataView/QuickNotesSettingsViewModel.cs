/*
 * Edits the quick-note list of one note group for the settings window. SetModel wraps each note in
 * a QuickNoteViewModel inside an undoable list. GetModel rebuilds the list and drops blank
 * entries, and Save writes the result through QuickNotesRepository.
 */
using Common;
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class QuickNotesSettingsViewModel : ViewModelBase<NoteGroupQuickNotes>
    {
        public QuickNotesSettingsViewModel(NoteGroupQuickNotes model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(NoteGroupQuickNotes model)
        {
            // Each settings view model gets its own UndoRedoManager, so undo history is not shared
            // between groups.
            this.QuickNotes = new ListViewModel<QuickNote, QuickNoteViewModel>(model.QuickNotes,
                new UndoRedoManager(), x => new QuickNoteViewModel(x));
        }

        public override NoteGroupQuickNotes GetModel(NoteGroupQuickNotes model)
        {
            // Remove empty notes
            model.QuickNotes = this.QuickNotes.GetModel().Where(x => !String.IsNullOrWhiteSpace(x.Text)).ToList();
            return model;
        }

        private ListViewModel<QuickNote, QuickNoteViewModel> quickNotes;

        public ListViewModel<QuickNote, QuickNoteViewModel> QuickNotes
        {
            get => this.quickNotes;
            set
            {
                this.quickNotes = value;
                RaisePropertyChanged(nameof(QuickNotes));
            }
        }

        public void Save()
        {
            // Builds the model through GetModel, so blank notes are removed before the repository
            // saves it.
            var model = this.GetModel();

            var quicksNoteRepository = Workflow.Get<QuickNotesRepository>();
            quicksNoteRepository.Save(model);
        }
    }
}
