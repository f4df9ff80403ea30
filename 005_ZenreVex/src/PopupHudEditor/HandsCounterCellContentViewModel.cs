using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell counting the hands of a filter: the filter, font and alignment. A filter dropped on it
    /// replaces the counted one.
    /// </summary>
    public class HandsCounterCellContentViewModel : AlignedCellContentViewModel<HandsCounterCellContent>, IFilterContainer, IHasTemplatableFontOptionsViewModel,
        IDropReceiver<Filter>
    {
        private readonly UndoRedoManager _undoRedoManager;
        private int _filterId;
        private string _filterName;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> _fontOptions;

        public HandsCounterCellContentViewModel(HandsCounterCellContent model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            _undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public int FilterId
        {
            get { return _filterId; }
            set
            {
                _filterId = value;
                FilterName = value.GetEntity<Filter>()?.Name;
                RaisePropertyChanged(nameof(FilterId));
            }
        }

        public string FilterName
        {
            get { return _filterName; }
            set
            {
                _filterName = value;
                RaisePropertyChanged(nameof(FilterName));
            }
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get { return _fontOptions; }
            set
            {
                _fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        public override void SetModel(HandsCounterCellContent model)
        {
            FilterId = model.FilterId;
            FontOptions = CreateFontOptions(model.TemplatableFontOptions, _undoRedoManager);
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
        }

        public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
        {
            model.FilterId = FilterId;
            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            return model;
        }

        public bool OnDragOver(Filter filter)
        {
            return filter != null && filter.Id != FilterId;
        }

        /// <summary>
        /// Undo gives the counted filter back.
        /// </summary>
        public void Receive(Filter filter)
        {
            var oldFilterId = FilterId;
            _undoRedoManager?.Push(new UndoRedoOperation<HandsCounterCellContentViewModel>(x => x.FilterId = oldFilterId), this, "HandsCounter.SetFilter");
            FilterId = filter.Id;
        }

        public override string ToString()
        {
            return "Hands: " + (FilterName ?? "not found");
        }
    }
}
