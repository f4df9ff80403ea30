using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One row of actions on a street of the actions tab (actions that follow each other in a
    /// hand). Adding and removing actions is undoable; the street is told after each change, so it
    /// keeps one empty row at the end.
    /// </summary>
    public class ActionRowViewModel : ViewModelBase<ActionRow>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;
        private ObservableCollection<ActionInFilterViewModel> _actions = new ObservableCollection<ActionInFilterViewModel>();
        private bool _isSelected;
        private bool _isFirstInList;

        public ActionRowViewModel(ActionRow model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            _undoRedoManager = undoRedoManager;
            AddActionCommand = new RelayCommand<FilterActionTypes>(x => AddAction(x));
            RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(RemoveAction, x => x != null);
            SetModel(model);
        }

        public ObservableCollection<ActionInFilterViewModel> Actions
        {
            get { return _actions; }
            set
            {
                _actions = value;
                RaisePropertyChanged(nameof(Actions));
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                var changed = _isSelected != value;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));

                if (changed && value)
                    Workflow.EventAggregator.GetEvent<ActionRowSelected>().Publish(this);
                if (changed && !value)
                    Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
            }
        }

        /// <summary>
        /// A row without actions sets no condition and is not stored.
        /// </summary>
        public bool IsDefault => Actions.Count == 0;

        public bool IsActionsEmpty => Actions.Count == 0;

        public bool IsFirstInList
        {
            get { return _isFirstInList; }
            set
            {
                _isFirstInList = value;
                RaisePropertyChanged(nameof(IsFirstInList));
            }
        }

        public RelayCommand<FilterActionTypes> AddActionCommand { get; }

        public RelayCommand<ActionInFilterViewModel> RemoveActionCommand { get; }

        public override void SetModel(ActionRow model)
        {
            Actions = new ObservableCollection<ActionInFilterViewModel>(model.Actions.Select(x => new ActionInFilterViewModel(x, true, this)));
        }

        public override ActionRow GetModel(ActionRow model)
        {
            model.Actions = Actions.Select(x => x.GetModel()).ToList();
            return model;
        }

        /// <summary>
        /// A new action of the given kind at the end of the row; it becomes the selected action.
        /// </summary>
        public ActionInFilterViewModel AddAction(FilterActionTypes type)
        {
            var action = new ActionInFilterViewModel(new ActionInFilter(type.GetActionType(), type.IsPlayersAction()), true, this);
            InsertAction(Actions.Count, action);
            action.IsSelected = true;
            return action;
        }

        public void InsertAction(int index, ActionInFilterViewModel action)
        {
            _undoRedoManager?.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.RemoveAction(action)), this, "ActionRow.InsertAction");

            Actions.Insert(index, action);
            action.Parent = this;
            OnActionsChanged();
            Workflow.EventAggregator.GetEvent<ActionAdded>().Publish(action);
        }

        public void RemoveAction(ActionInFilterViewModel action)
        {
            var index = Actions.IndexOf(action);
            if (index < 0)
                return;

            using (new UndoTransaction(_undoRedoManager, "ActionRow.RemoveAction"))
            {
                _undoRedoManager?.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.InsertAction(index, action)), this, "ActionRow.RemoveAction");

                action.IsSelected = false;
                Actions.RemoveAt(index);
                Workflow.EventAggregator.GetEvent<ActionRemoved>().Publish(action);
                OnActionsChanged();
            }
        }

        private void OnActionsChanged()
        {
            RaisePropertyChanged(nameof(IsDefault));
            RaisePropertyChanged(nameof(IsActionsEmpty));
            (Parent as StreetFilterOptionsViewModel)?.OnChildRowItemsChanged(this);
        }
    }
}
