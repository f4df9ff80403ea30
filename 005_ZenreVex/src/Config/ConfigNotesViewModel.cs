/*
 * Edits how notes are displayed: two font sizes and five colours taken from a ConfigNotes model,
 * with each colour wrapped in a ColorPickerViewModel for the view. SetModel loads the values and
 * GetModel writes them back onto a model instance. The font size choices and the preview element
 * exist only here and are never copied in either direction.
 */
using Common;
using System.Collections.Generic;
using ZenreVex.DataView;
using ZenreVex.Common;
using System.Windows;

namespace ZenreVex.Config
{
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        /// <summary>
        /// Passes model, setModel and parent straight to the base class; this class adds no setup
        /// of its own.
        /// </summary>
        public ConfigNotesViewModel(ConfigNotes model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        private List<double> _availableFontSizes;
        private double _notesFontSize;
        private ColorPickerViewModel _notesForeground;
        private double _dateFontSize;
        private ColorPickerViewModel _dateForeground;
        private ColorPickerViewModel _background;
        private ColorPickerViewModel _separatorBrush;
        private ColorPickerViewModel _statNoteMarkerBrush;
        private FrameworkElement _preview;

        /// <summary>
        /// Creates a new picker for each colour on every call. After a reload, edits made on a
        /// picker taken from an earlier load are no longer read by GetModel.
        /// </summary>
        public override void SetModel(ConfigNotes model)
        {
            NotesFontSize = model.NotesFontSize;
            NotesForeground = new ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            DateForeground = new ColorPickerViewModel(model.DateForeground);
            Background = new ColorPickerViewModel(model.Background);
            SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
        }

        /// <summary>
        /// Copies the sizes and each picker's SelectedColor onto the given instance and returns
        /// that same instance. The pickers exist only after SetModel has run; before that they are
        /// null, and reading SelectedColor here throws.
        /// </summary>
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            model.NotesFontSize = NotesFontSize;
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;
            model.Background = Background.SelectedColor;
            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;

            return model;
        }

        /// <summary>
        /// Only the backing field is assigned and no change notification is raised, so a view
        /// already bound to this property does not learn of a replaced list.
        /// </summary>
        public List<double> AvailableFontSizes
        {
            get { return _availableFontSizes; }
            set
            {
                _availableFontSizes = value;
            }
        }

        public double NotesFontSize
        {
            get { return _notesFontSize; }
            set
            {
                _notesFontSize = value;
                RaisePropertyChanged(nameof(NotesFontSize));
            }
        }

        public ColorPickerViewModel NotesForeground
        {
            get { return _notesForeground; }
            set
            {
                _notesForeground = value;
                RaisePropertyChanged(nameof(NotesForeground));
            }
        }

        public double DateFontSize
        {
            get { return _dateFontSize; }
            set
            {
                _dateFontSize = value;
                RaisePropertyChanged(nameof(DateFontSize));
            }
        }

        public ColorPickerViewModel DateForeground
        {
            get { return _dateForeground; }
            set
            {
                _dateForeground = value;
                RaisePropertyChanged(nameof(DateForeground));
            }
        }

        public ColorPickerViewModel Background
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        public ColorPickerViewModel SeparatorBrush
        {
            get { return _separatorBrush; }
            set
            {
                _separatorBrush = value;
                RaisePropertyChanged(nameof(SeparatorBrush));
            }
        }

        public ColorPickerViewModel StatNoteMarkerBrush
        {
            get { return _statNoteMarkerBrush; }
            set
            {
                _statNoteMarkerBrush = value;
                RaisePropertyChanged(nameof(StatNoteMarkerBrush));
            }
        }

        /// <summary>
        /// Element shown as a live preview; it is not part of the model and is assigned from
        /// outside.
        /// </summary>
        public FrameworkElement Preview
        {
            get { return _preview; }
            set
            {
                _preview = value;
                RaisePropertyChanged(nameof(Preview));
            }
        }
    }
}
