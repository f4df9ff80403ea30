using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing a badge: which badge, its alignment and the popup it opens.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IStatCellContentViewModel, IMultiEntityContainer<Badge>, IHasAlignment
    {
        private int _entityId;
        private string _badgeName;
        private HorizontalAlignment _horizontalAlignment;
        private VerticalAlignment _verticalAlignment;
        private bool _isPopupAssigned;
        private AssignedPopupDialogViewModel _assignedPopupDialog;

        public BadgeCellContentViewModel(BadgeCellContent model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            EditCommand = new RelayCommand(() => Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(EntityId.GetEntity<Badge>()), HasBadge);
            CloneCommand = new RelayCommand(CloneExecute, HasBadge);
            CloneAndReplaceCommand = new RelayCommand(CloneAndReplaceExecute, HasBadge);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Badge>>().Subscribe(x =>
            {
                if (x.Id == EntityId)
                    BadgeName = x.Name;
            });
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
                BadgeName = value.GetEntity<Badge>()?.Name;
                RaisePropertyChanged(nameof(EntityId));
            }
        }

        public string BadgeName
        {
            get { return _badgeName; }
            set
            {
                _badgeName = value;
                RaisePropertyChanged(nameof(BadgeName));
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

        public override void SetModel(BadgeCellContent model)
        {
            EntityId = model.BadgeId;
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            IsPopupAssigned = model.IsPopupAssigned;
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.BadgeId = EntityId;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            if (model.IsPopupAssigned)
                model.AssignedPopupId = AssignedPopupDialog.AssigenPopupId;
            return model;
        }

        private bool HasBadge()
        {
            return EntityId.IsValidEntityId<Badge>();
        }

        private void CloneExecute()
        {
            var clone = Workflow.Get<Factory<Badge>>().CloneObject(EntityId.GetEntity<Badge>());
            Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(clone);
        }

        private void CloneAndReplaceExecute()
        {
            var clone = Workflow.Get<Factory<Badge>>().CloneObject(EntityId.GetEntity<Badge>());
            EntityId = clone.Id;
            Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(clone);
        }

        public override string ToString()
        {
            return BadgeName ?? EntityId.ToString();
        }
    }
}
