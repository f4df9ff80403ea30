using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content showing a stored entity of type TEntity (a badge, a filter, an expression stat):
    /// which entity, its alignment and the popup it opens. The entity itself is edited in its own
    /// editor.
    /// </summary>
    public abstract class MultiEntityCellContentViewModel<TModel, TEntity> : AlignedCellContentViewModel<TModel>, IStatCellContentViewModel,
        IMultiEntityContainer<TEntity> where TModel : class, IPopupAssignable where TEntity : MultiEntity
    {
        private int _entityId;
        private bool _isPopupAssigned;
        private AssignedPopupDialogViewModel _assignedPopupDialog;

        protected MultiEntityCellContentViewModel(TModel model, bool setModel, object parent)
            : base(model, setModel, parent)
        {
            EditCommand = new RelayCommand(EditExecute, HasEntity);
            CloneCommand = new RelayCommand(CloneExecute, HasEntity);
            CloneAndReplaceCommand = new RelayCommand(CloneAndReplaceExecute, HasEntity);

            // A renamed entity shows its new name.
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<TEntity>>().Subscribe(OnEntitySaved);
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
                SetEntityName(value.GetEntity<TEntity>()?.Name);
                RaisePropertyChanged(nameof(EntityId));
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

        /// <summary>
        /// Shows the entity's name; null when the entity no longer exists.
        /// </summary>
        protected abstract void SetEntityName(string name);

        /// <summary>
        /// Puts the clone made by CloneAndReplaceCommand into the cell.
        /// </summary>
        protected virtual void ReplaceEntityId(int entityId)
        {
            EntityId = entityId;
        }

        /// <summary>
        /// A popup counts as assigned only when one is chosen.
        /// </summary>
        protected void GetPopupModel(TModel model)
        {
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            if (model.IsPopupAssigned)
                model.AssignedPopupId = AssignedPopupDialog.AssigenPopupId;
        }

        private bool HasEntity()
        {
            return EntityId.IsValidEntityId<TEntity>();
        }

        private void EditExecute()
        {
            Workflow.Get<IMultiEntityEditorService<TEntity>>().ShowEditor(EntityId.GetEntity<TEntity>());
        }

        /// <summary>
        /// The clone is stored and opened in its editor; the cell keeps the original.
        /// </summary>
        private void CloneExecute()
        {
            var clone = Workflow.Get<Factory<TEntity>>().CloneObject(EntityId.GetEntity<TEntity>());
            Workflow.Get<IMultiEntityEditorService<TEntity>>().ShowEditor(clone);
        }

        /// <summary>
        /// The clone is stored, takes the original's place in the cell and is opened in its editor.
        /// </summary>
        private void CloneAndReplaceExecute()
        {
            var clone = Workflow.Get<Factory<TEntity>>().CloneObject(EntityId.GetEntity<TEntity>());
            ReplaceEntityId(clone.Id);
            Workflow.Get<IMultiEntityEditorService<TEntity>>().ShowEditor(clone);
        }

        private void OnEntitySaved(TEntity entity)
        {
            if (entity.Id == EntityId)
                SetEntityName(entity.Name);
        }
    }
}
