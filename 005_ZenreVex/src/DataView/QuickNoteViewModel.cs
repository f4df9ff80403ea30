/*
 * Exposes a QuickNote's Text for editing, copying it in through SetModel and back out through
 * GetModel, with change notification for bindings.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class QuickNoteViewModel : ViewModelBase<QuickNote>
    {
        public QuickNoteViewModel(QuickNote model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(QuickNote model)
        {
            this.Text = model.Text;
        }

        public override QuickNote GetModel(QuickNote model)
        {
            // Writes the edited text onto the passed model and returns that same instance.
            model.Text = this.Text;
            return model;
        }

        private string text;

        public string Text
        {
            get => this.text;
            set
            {
                this.text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }
    }
}
