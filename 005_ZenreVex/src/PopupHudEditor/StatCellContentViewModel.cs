using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content showing the value of a stored entity of type T (a filter, an expression stat):
    /// which entity, its font, alignment, colour ranges and the popup it opens. The entity itself is
    /// edited in its own editor.
    /// </summary>
    public abstract class StatCellContentViewModel<T> : MultiEntityCellContentViewModel<StatCellContent<T>, T>, IHasTemplatableFontOptionsViewModel
        where T : MultiEntity, new()
    {
        protected readonly UndoRedoManager UndoRedoManager;

        private string _entityName;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> _fontOptions;
        private ListViewModel<ColorRange, ColorRangeViewModel> _colorRanges;
        private SelectableMultiEntityViewModel<Filter> _filterToGetColors;
        private bool _doNotShowVsHeroStatInScopes;
        private bool _doNotSubstituteByVsHeroStat;

        protected StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public string EntityName
        {
            get { return _entityName; }
            set
            {
                _entityName = value;
                RaisePropertyChanged(nameof(EntityName));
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

        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            get { return _colorRanges; }
            set
            {
                _colorRanges = value;
                RaisePropertyChanged(nameof(ColorRanges));
            }
        }

        /// <summary>
        /// Filter whose value picks the colour; none means the cell's own value does.
        /// </summary>
        public SelectableMultiEntityViewModel<Filter> FilterToGetColors
        {
            get { return _filterToGetColors; }
            set
            {
                _filterToGetColors = value;
                RaisePropertyChanged(nameof(FilterToGetColors));
            }
        }

        public bool DoNotShowVsHeroStatInScopes
        {
            get { return _doNotShowVsHeroStatInScopes; }
            set
            {
                _doNotShowVsHeroStatInScopes = value;
                RaisePropertyChanged(nameof(DoNotShowVsHeroStatInScopes));
            }
        }

        public bool DoNotSubstituteByVsHeroStat
        {
            get { return _doNotSubstituteByVsHeroStat; }
            set
            {
                _doNotSubstituteByVsHeroStat = value;
                RaisePropertyChanged(nameof(DoNotSubstituteByVsHeroStat));
            }
        }

        /// <summary>
        /// Stored font options are used when valid; otherwise (or when building them fails) the
        /// default font.
        /// </summary>
        public override void SetModel(StatCellContent<T> model)
        {
            EntityId = model.EntityId;
            FontOptions = CreateFontOptions(model.TemplatableFontOptions, UndoRedoManager);
            ColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.ColorRanges ?? new List<ColorRange>(), null, null);
            FilterToGetColors = new SelectableMultiEntityViewModel<Filter>(model.ColorRangesDependancyId.GetEntity<Filter>(), true);
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            IsPopupAssigned = model.IsPopupAssigned;
            DoNotShowVsHeroStatInScopes = model.DoNotShowVsHeroStatInScopes;
            DoNotSubstituteByVsHeroStat = model.DoNotSubstituteByVsHeroStat;
        }

        /// <summary>
        /// Empty colour ranges are stored as null; a popup counts as assigned only when one is
        /// chosen.
        /// </summary>
        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            model.ColorRanges = ColorRanges.GetModel();
            if (model.ColorRanges.Count == 0)
                model.ColorRanges = null;
            model.ColorRangesDependancyId = FilterToGetColors?.GetModel()?.Id ?? 0;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            GetPopupModel(model);
            model.DoNotShowVsHeroStatInScopes = DoNotShowVsHeroStatInScopes;
            model.DoNotSubstituteByVsHeroStat = DoNotSubstituteByVsHeroStat;
            return model;
        }

        /// <summary>
        /// Points the cell at another entity; undo points it back.
        /// </summary>
        public void SetEntityId(int entityId)
        {
            var oldEntityId = EntityId;
            UndoRedoManager?.Push(new UndoRedoOperation<StatCellContentViewModel<T>>(x => x.SetEntityId(oldEntityId)), this, "StatCellContent.SetEntityId");
            EntityId = entityId;
        }

        protected override void SetEntityName(string name)
        {
            EntityName = name;
        }

        protected override void ReplaceEntityId(int entityId)
        {
            SetEntityId(entityId);
        }

        public override string ToString()
        {
            return EntityName ?? EntityId.ToString();
        }
    }
}
