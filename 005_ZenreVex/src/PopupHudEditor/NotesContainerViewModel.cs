using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Page item showing the player's notes of one note group; the group's title is edited here.
    /// </summary>
    public class NotesContainerViewModel : ViewModelBase<NotesContainer>
    {
        private string _title;

        public NotesContainerViewModel(NotesContainer model, object parent)
            : base(model, true, parent)
        {
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public override void SetModel(NotesContainer model)
        {
            Title = model.NoteGroup?.Title;
        }

        public override NotesContainer GetModel(NotesContainer model)
        {
            model.NoteGroup = model.NoteGroup ?? new NoteGroup();
            model.NoteGroup.Title = Title;
            return model;
        }
    }
}
