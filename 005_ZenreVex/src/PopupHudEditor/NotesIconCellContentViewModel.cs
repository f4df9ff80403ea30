using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing the notes icon of the player; it has no settings.
    /// </summary>
    public class NotesIconCellContentViewModel : ViewModelBase<NotesIconCellContent>
    {
        public NotesIconCellContentViewModel(NotesIconCellContent model, object parent)
            : base(model, true, parent)
        {
        }

        public override void SetModel(NotesIconCellContent model)
        {
        }

        public override NotesIconCellContent GetModel(NotesIconCellContent model)
        {
            return model;
        }

        public override string ToString()
        {
            return "Notes icon";
        }
    }
}
