/*
 * Holds one hand strength card operator choice (And, Or, AndNot or OrNot) and syncs it with a
 * HandStrengthCardOperator model. The constructor fills the choice list and then loads the model's
 * operator into SelectedOperator. GetModel writes the selection back.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor;

public class HandStrengthCardOperatorViewModel : global::Common.ViewModelBase<HandStrengthCardOperator>, ISelectable
{
    private readonly UndoRedoManager _undoRedoManager;
    private HandStrengthOperators _selectedOperator;
    private List<HandStrengthOperators> _availableOperators;
    private bool _isSelected;

    public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, UndoRedoManager undoRedoManager, object parent)
        : base(model, false, parent)
    {
        _undoRedoManager = undoRedoManager;
        // Filled before SetModel runs, so the choice list already exists when SelectedOperator
        // first raises its change notice.
        AvailableOperators = new List<HandStrengthOperators>
        {
            HandStrengthOperators.And,
            HandStrengthOperators.Or,
            HandStrengthOperators.AndNot,
            HandStrengthOperators.OrNot
        };
        SetModel(model);
    }

    public override void SetModel(HandStrengthCardOperator model)
    {
        this.SelectedOperator = model.Operator;
    }

    /// <summary>
    /// Changes and returns the passed instance itself, so the caller's model object carries the new
    /// operator.
    /// </summary>
    public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
    {
        model.Operator = this.SelectedOperator;
        return model;
    }

    public HandStrengthOperators SelectedOperator
    {
        get { return _selectedOperator; }
        set
        {
            _selectedOperator = value;
            // Raised on every set, even when the value is unchanged.
            RaisePropertyChanged("SelectedOperator");
        }
    }

    public List<HandStrengthOperators> AvailableOperators
    {
        get { return _availableOperators; }
        set
        {
            _availableOperators = value;
            this.RaisePropertyChanged("AvailableOperators");
        }
    }

    /// <summary>
    /// Selection state only; SetModel and GetModel never read or write it.
    /// </summary>
    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value; 
            RaisePropertyChanged("IsSelected");
        }
    }
}
