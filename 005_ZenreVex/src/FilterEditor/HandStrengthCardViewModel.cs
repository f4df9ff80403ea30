using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A hand strength card: cells, operators and nested cards (brackets) in the order they are
    /// written. Adding and removing items is undoable.
    /// </summary>
    public class HandStrengthCardViewModel : ViewModelBase<HandStrengthCard>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;
        private ObservableCollection<ViewModelBase> _items = new ObservableCollection<ViewModelBase>();
        private bool _isSelected;
        private bool _isRootCard;
        private bool _isFirstItem;
        private int _treeLevel;

        /// <summary>
        /// Raised with this card when an item was put into it or into one of its nested cards.
        /// </summary>
        public event Action<HandStrengthCardViewModel> ChildCardAdded;

        /// <summary>
        /// Raised with this card when an item was taken out of it or out of one of its nested cards,
        /// or when one of its cells became empty or filled.
        /// </summary>
        public event Action<HandStrengthCardViewModel> ChildCardRemoved;

        /// <summary>
        /// A null model gives an empty card, filled later through AddItem.
        /// </summary>
        public HandStrengthCardViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            _undoRedoManager = undoRedoManager;
            Workflow.EventAggregator.GetEvent<HandStrengthCellIsEmptyChanged>().Subscribe(OnCellIsEmptyChanged);

            if (model != null)
                SetModel(model);
            else
                Model = new HandStrengthCard();
        }

        public ObservableCollection<ViewModelBase> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// No cell of the card (nested cards included) holds a condition.
        /// </summary>
        public bool IsEmpty => GetAllCells().All(x => x.IsEmpty);

        /// <summary>
        /// The card holds one cell and no nested card (an operator such as Not may stand before
        /// the cell).
        /// </summary>
        public bool ContainsSingleCell => Items.OfType<HandStrengthCardCellViewModel>().Count() == 1 && !Items.OfType<HandStrengthCardViewModel>().Any();

        public bool IsRootCard
        {
            get { return _isRootCard; }
            set
            {
                _isRootCard = value;
                RaisePropertyChanged(nameof(IsRootCard));
            }
        }

        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set
            {
                _isFirstItem = value;
                RaisePropertyChanged(nameof(IsFirstItem));
            }
        }

        /// <summary>
        /// 1 for a card of the panel, 2 for a card nested in it, and so on.
        /// </summary>
        public int TreeLevel
        {
            get { return _treeLevel; }
            set
            {
                _treeLevel = value;
                RaisePropertyChanged(nameof(TreeLevel));
            }
        }

        public override void SetModel(HandStrengthCard model)
        {
            Items = new ObservableCollection<ViewModelBase>(model.Items.Select(CreateItem).Where(x => x != null));
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            model.Items = Items.Select(GetItemModel).ToList();
            return model;
        }

        public void AddItem(ViewModelBase item)
        {
            InsertItem(Items.Count, item);
        }

        public void InsertItem(int index, ViewModelBase item)
        {
            _undoRedoManager?.Push(new UndoRedoOperation<HandStrengthCardViewModel>(x => x.RemoveItem(item)), this, nameof(InsertItem));

            Items.Insert(index, item);
            SetParent(item);
            RaisePropertyChanged(nameof(IsEmpty));
            RaisePropertyChanged(nameof(ContainsSingleCell));
            ChildCardAdded?.Invoke(this);
            (Parent as HandStrengthCardViewModel)?.OnChildAdded();
        }

        public void RemoveItem(ViewModelBase item)
        {
            var index = Items.IndexOf(item);
            if (index < 0)
                return;

            _undoRedoManager?.Push(new UndoRedoOperation<HandStrengthCardViewModel>(x => x.InsertItem(index, item)), this, nameof(RemoveItem));

            Items.RemoveAt(index);
            RaisePropertyChanged(nameof(IsEmpty));
            RaisePropertyChanged(nameof(ContainsSingleCell));
            ChildCardRemoved?.Invoke(this);
            (Parent as HandStrengthCardViewModel)?.OnChildRemoved();
        }

        /// <summary>
        /// Puts Not before the card's first item, or before the selected cell when one is selected.
        /// </summary>
        public void AddNot()
        {
            var selectedCell = Items.OfType<HandStrengthCardCellViewModel>().FirstOrDefault(x => x.IsSelected);
            var index = selectedCell != null ? Items.IndexOf(selectedCell) : 0;

            InsertItem(index, new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator { Operator = HandStrengthOperators.Not }, _undoRedoManager, this));
        }

        public void UnselectAllChildren()
        {
            foreach (var item in Items)
            {
                switch (item)
                {
                    case HandStrengthCardCellViewModel cell:
                        cell.IsSelected = false;
                        break;
                    case HandStrengthCardOperatorViewModel op:
                        op.IsSelected = false;
                        break;
                    case HandStrengthCardViewModel card:
                        card.IsSelected = false;
                        card.UnselectAllChildren();
                        break;
                }
            }
        }

        /// <summary>
        /// Cells of this card and of its nested cards, in writing order.
        /// </summary>
        public IEnumerable<HandStrengthCardCellViewModel> GetAllCells()
        {
            foreach (var item in Items)
            {
                if (item is HandStrengthCardCellViewModel cell)
                {
                    yield return cell;
                }
                else if (item is HandStrengthCardViewModel card)
                {
                    foreach (var innerCell in card.GetAllCells())
                        yield return innerCell;
                }
            }
        }

        /// <summary>
        /// Nested cards at every depth (not this card).
        /// </summary>
        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            foreach (var card in Items.OfType<HandStrengthCardViewModel>())
            {
                yield return card;
                foreach (var innerCard in card.GetAllCards())
                    yield return innerCard;
            }
        }

        /// <summary>
        /// The item is one of this card's items at any depth.
        /// </summary>
        public bool ContainsChild(object item)
        {
            return Items.Any(x => ReferenceEquals(x, item) || (x is HandStrengthCardViewModel card && card.ContainsChild(item)));
        }

        public void UpdateChildTreeLevels()
        {
            foreach (var card in Items.OfType<HandStrengthCardViewModel>())
            {
                card.TreeLevel = TreeLevel + 1;
                card.UpdateChildTreeLevels();
            }
        }

        private ViewModelBase CreateItem(ProtoObject item)
        {
            switch (item)
            {
                case HandStrengthCardCell cell:
                    return new HandStrengthCardCellViewModel(cell, _undoRedoManager, this);
                case HandStrengthCardOperator op:
                    return new HandStrengthCardOperatorViewModel(op, _undoRedoManager, this);
                case HandStrengthCard card:
                    return new HandStrengthCardViewModel(card, _undoRedoManager, this);
                default:
                    return null;
            }
        }

        private static ProtoObject GetItemModel(ViewModelBase item)
        {
            switch (item)
            {
                case HandStrengthCardCellViewModel cell:
                    return cell.GetModel(new HandStrengthCardCell());
                case HandStrengthCardOperatorViewModel op:
                    return op.GetModel(new HandStrengthCardOperator());
                case HandStrengthCardViewModel card:
                    return card.GetModel(new HandStrengthCard());
                default:
                    throw new ArgumentException("Unknown hand strength card item " + item);
            }
        }

        private void SetParent(ViewModelBase item)
        {
            item.Parent = this;
            if (item is HandStrengthCardCellViewModel cell)
                cell.ParentCard = this;
        }

        private void OnChildAdded()
        {
            ChildCardAdded?.Invoke(this);
            (Parent as HandStrengthCardViewModel)?.OnChildAdded();
        }

        private void OnChildRemoved()
        {
            RaisePropertyChanged(nameof(IsEmpty));
            ChildCardRemoved?.Invoke(this);
            (Parent as HandStrengthCardViewModel)?.OnChildRemoved();
        }

        private void OnCellIsEmptyChanged(HandStrengthCardCellViewModel cell)
        {
            if (Items.Contains(cell))
                OnChildRemoved();
        }
    }
}
