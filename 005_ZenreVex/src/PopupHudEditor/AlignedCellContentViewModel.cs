using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content with an alignment in its cell; also builds the font options of those that have
    /// them.
    /// </summary>
    public abstract class AlignedCellContentViewModel<TModel> : ViewModelBase<TModel>, IHasAlignment
    {
        private HorizontalAlignment _horizontalAlignment;
        private VerticalAlignment _verticalAlignment;

        protected AlignedCellContentViewModel(TModel model, bool setModel, object parent)
            : base(model, setModel, parent)
        {
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set
            {
                _horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                _verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        /// <summary>
        /// Stored font options are used when valid; otherwise (or when building them fails) the
        /// default font.
        /// </summary>
        protected static TemplatableViewModel<FontOptions, FontOptionsViewModel> CreateFontOptions(Templatable<FontOptions> stored, UndoRedoManager undoRedoManager)
        {
            try
            {
                return new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                    stored?.IsValid() == true ? stored : new Templatable<FontOptions>(FontOptions.Default),
                    x => new FontOptionsViewModel(x), undoRedoManager);
            }
            catch (InvalidOperationException)
            {
                return new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(FontOptions.Default),
                    x => new FontOptionsViewModel(x), undoRedoManager);
            }
        }
    }
}
