/*
 * Adapts ConfigColorMarkers for editing. SetModel copies the model's ColorMarkers into a list view
 * model of ColorMarkerViewModel items. GetModel writes that list back into the given model and
 * returns the same instance.
 */
#region

using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

#endregion

namespace ZenreVex.Config
{
    public class ConfigColorMarkersViewModel : ConfigViewModelBase<ConfigColorMarkers>
    {
        public ConfigColorMarkersViewModel(ConfigColorMarkers model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigColorMarkers model)
        {
            // Each call creates a new UndoRedoManager, so no undo history carries over when a
            // model is loaded again.
            ColorMarkers = new ListViewModel<ColorMarker, ColorMarkerViewModel>(model.ColorMarkers, new UndoRedoManager(),
                x => new ColorMarkerViewModel(x));
        }

        public override ConfigColorMarkers GetModel(ConfigColorMarkers model)
        {
            model.ColorMarkers = ColorMarkers.GetModel();
            return model;
        }

        private ListViewModel<ColorMarker, ColorMarkerViewModel> colorMarkers;

        public ListViewModel<ColorMarker, ColorMarkerViewModel> ColorMarkers {
            get => colorMarkers;
            set
            {
                colorMarkers = value;
                // Replacing the list raises the notification, so bindings move to the new list.
                RaisePropertyChanged("ColorMarkers");
            }
        }
    }
}
