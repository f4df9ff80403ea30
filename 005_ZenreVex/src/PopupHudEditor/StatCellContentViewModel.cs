using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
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
    public abstract class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IStatCellContentViewModel, IMultiEntityContainer<T>,
        IHasTemplatableFontOptionsViewModel, IHasAlignment where T : MultiEntity, new()
    {
        protected readonly UndoRedoManager UndoRedoManager;

        private int _entityId;
        private string _entityName;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> _fontOptions;
        private ListViewModel<ColorRange, ColorRangeViewModel> _colorRanges;
        private SelectableMultiEntityViewModel<Filter> _filterToGetColors;
        private HorizontalAlignment _horizontalAlignment;
        private VerticalAlignment _verticalAlignment;
        private bool _isPopupAssigned;
        private AssignedPopupDialogViewModel _assignedPopupDialog;
        private bool _doNotShowVsHeroStatInScopes;
        private bool _doNotSubstituteByVsHeroStat;

        protected StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);

            EditCommand = new RelayCommand(EditExecute, HasEntity);
            CloneCommand = new RelayCommand(CloneExecute, HasEntity);
            CloneAndReplaceCommand = new RelayCommand(CloneAndReplaceExecute, HasEntity);

            // A renamed entity shows its new name.
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Subscribe(OnEntitySaved);
        }

        public ICommand EditCommand { get; }

        public ICommand CloneCommand { get; }

        public ICommand CloneAndReplaceCommand { get; }

        public int EntityId
        {
            get { return _entityId; }
            set
            {
                _entityId = value;
                EntityName = value.GetEntity<T>()?.Name;
                RaisePropertyChanged(nameof(EntityId));
            }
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

        public bool IsPopupAssigned
        {
            get { return _isPopupAssigned; }
            set
            {
                _isPopupAssigned = value;
                if (value && AssignedPopupDialog == null)
                    AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                RaisePropertyChanged(nameof(IsPopupAssigned));
            }
        }

        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            get { return _assignedPopupDialog; }
            set
            {
                _assignedPopupDialog = value;
                RaisePropertyChanged(nameof(AssignedPopupDialog));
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
            try
            {
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                    model.TemplatableFontOptions?.IsValid() == true ? model.TemplatableFontOptions : new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                    x => new FontOptionsViewModel(x), UndoRedoManager);
            }
            catch (InvalidOperationException)
            {
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                    x => new FontOptionsViewModel(x), UndoRedoManager);
            }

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
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            if (model.IsPopupAssigned)
                model.AssignedPopupId = AssignedPopupDialog.AssigenPopupId;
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

        private bool HasEntity()
        {
            return EntityId.IsValidEntityId<T>();
        }

        private void EditExecute()
        {
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(EntityId.GetEntity<T>());
        }

        /// <summary>
        /// The clone is stored and opened in its editor; the cell keeps the original.
        /// </summary>
        private void CloneExecute()
        {
            var clone = Workflow.Get<Factory<T>>().CloneObject(EntityId.GetEntity<T>());
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(clone);
        }

        /// <summary>
        /// The clone is stored, takes the original's place in the cell and is opened in its editor.
        /// </summary>
        private void CloneAndReplaceExecute()
        {
            var clone = Workflow.Get<Factory<T>>().CloneObject(EntityId.GetEntity<T>());
            SetEntityId(clone.Id);
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(clone);
        }

        private void OnEntitySaved(T entity)
        {
            if (entity.Id == EntityId)
                EntityName = entity.Name;
        }

        public override string ToString()
        {
            return EntityName ?? EntityId.ToString();
        }
    }
}
