/*
 * Tab view model for a filter's hand-strength condition. It wraps a
 * HandStrengthExpressionPanelViewModel that edits the filter's HandStrengthCard and shares this
 * tab's UndoRedoManager. It raises Selected when it becomes selected, so the owning view model can
 * route undo and redo to it.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        #region Events

        public event Action<HandStrengthTabViewModel> Selected;

        #endregion Events

        #region Fields

        private UndoRedoManager undoRedoManager;

        private bool isSelected;
        private HandStrengthExpressionPanelViewModel expressionPanelPanel;

        #endregion Fields

        #region Properties

        public UndoRedoManager UndoRedoManager
        {
            get { return undoRedoManager; }
            set { undoRedoManager = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// UndoRedoManager must be assigned before SetModel runs, because SetModel hands it to the
        /// expression panel.
        /// </summary>
        public HandStrengthTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            if (setModel)
            {
                SetModel(model);
            }
        }

        public override void SetModel(Filter model)
        {
            // A filter without a card is edited through a fresh, empty HandStrengthCard, so the
            // panel always has a model.
            ExpressionPanelPanel = model.HandStregth.Card != null
                ? new HandStrengthExpressionPanelViewModel(model.HandStregth.Card, UndoRedoManager, true, null)
                : new HandStrengthExpressionPanelViewModel(new HandStrengthCard(), UndoRedoManager, true, null);
        }

        public override Filter GetModel(Filter model)
        {
            HandStrengthCard exp = null;

            exp = ExpressionPanelPanel.GetModel();

            // An empty or missing expression is stored as a new blank card, so the filter is never
            // left with a null card.
            if (exp == null || exp.IsEmpty)
            {
                model.HandStregth.Card = new HandStrengthCard();
            }
            else
            {
                model.HandStregth.Card = exp;
            }

            return model;
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Selected is raised only on a change from false to true, so setting true again
                // does not notify anyone a second time.
                var changed = isSelected != value;
                isSelected = value;
                if (changed && value) Selected(this);
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Delegates to the expression panel, which must already exist through SetModel.
        /// </summary>
        public bool IsDefault => ExpressionPanelPanel.IsDefault;

        #endregion Methods

        public HandStrengthExpressionPanelViewModel ExpressionPanelPanel
        {
            get
            {
                return expressionPanelPanel;
            }
            set
            {
                expressionPanelPanel = value;
                RaisePropertyChanged("ExpressionPanel");
            }
        }
    }
}
