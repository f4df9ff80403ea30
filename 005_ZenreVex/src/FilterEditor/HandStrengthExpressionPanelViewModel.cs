/*
 * Edits a hand-strength expression as a row of top-level cards, where the last card is kept as an
 * empty placeholder for new input. Grouping merges the selected cards into one new card, placing
 * operator items between them. Ungrouping splits cards back into one card per cell. Each insertion
 * and removal pushes its inverse onto the shared UndoRedoManager. Every change to Cards triggers a
 * refresh of root flags, the first-card flag, tree levels and IsDefault, and keeps the panel
 * subscribed to the child events of each card.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using JetBrains.Annotations;

namespace ZenreVex.FilterEditor
{
	public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>, ISelectionScope
	{
		#region Fields
		[UndoRedoTestIgnore]
		private readonly UndoRedoManager _undoRedoManager;

		private ObservableCollection<HandStrengthCardViewModel> _cards;
		private HandStrengthCardViewModel _selectedCard;
		private bool _isDefault;
		private int _maxCardsTreeLevel;

		private ICommand _andCommand;
		private ICommand _orCommand;
		private ICommand _notCommand;
		private ICommand _ungroupCommand;
		private RelayCommand<HandStrengthCardViewModel> _removeCardCommand;
		#endregion

		/// <summary>
		/// Grouping, ungrouping and removing cards go to undoRedoManager.
		/// </summary>
		public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, bool setModel, object parent)
			: base(model, false, parent)
		{
			_undoRedoManager = undoRedoManager;
			_cards = new ObservableCollection<HandStrengthCardViewModel>();
			// Both handlers are attached before SetModel runs, so the first Cards.Add already
			// refreshes the derived flags and subscribes to that card's child events; with
			// setModel false the panel starts with no cards.
			_cards.CollectionChanged += CardsCollectionChanged;
			_cards.CollectionChanged += CardsSubscriptionsChanged;
			CreateCommands();

			if(setModel)
			{
				SetModel(model);
			}
		}

		#region Events
		public override void SetModel(HandStrengthCard model)
		{
			// A model with no items gets one blank cell, so the card built from it always has a
			// first cell to select below.
			if(model.Items.Count == 0)
			{
				model.Items.Add(new HandStrengthCardCell());
			}

			Cards.Add(new HandStrengthCardViewModel(model, _undoRedoManager, this));
			// This appends the trailing empty card when the model card is not empty, so Cards then
			// holds the model card followed by the placeholder.
			UpdateEmptyCard();

			Cards.First().GetAllCells().First().IsSelected = true;
			SelectedCard = Cards.First();

			UpdateIsDefault();
			CountTreeLevel();
		}

		public override HandStrengthCard GetModel(HandStrengthCard model)
		{
			// The trailing placeholder and any other empty card are skipped, so an all-empty panel
			// yields null; the model argument is not used.
			var curModel = Cards.FirstOrDefault(x => !x.IsEmpty);
			return curModel?.GetModel();
		}
		#endregion

		#region Properties
		public ObservableCollection<HandStrengthCardViewModel> Cards
		{
			get => _cards;
			set
			{
				_cards = value;
				RaisePropertyChanged(nameof(Cards));
			}
		}

		[UndoRedoTestIgnore]
		public HandStrengthCardViewModel SelectedCard
		{
			get => _selectedCard;
			set
			{
				_selectedCard = value;
				RaisePropertyChanged(nameof(SelectedCard));
			}
		}

		public bool IsDefault
		{
			get => _isDefault;
			set
			{
				_isDefault = value;
				RaisePropertyChanged(nameof(IsDefault));
			}
		}

		public int MaxCardsTreeLevel
		{
			get => _maxCardsTreeLevel;
			set
			{
				_maxCardsTreeLevel = value;
				RaisePropertyChanged(nameof(MaxCardsTreeLevel));
			}
		}

		#region Commands
		private void CreateCommands()
		{
			// And and Or need at least two selected top-level cards, because a group of one would
			// have no operator between its items.
			AndCommand = new RelayCommand(() => GroupSelection(HandStrengthOperators.And),
				() => Cards.CountAtLeast(2, x => x.IsSelected));

			OrCommand = new RelayCommand(() => GroupSelection(HandStrengthOperators.Or),
				() => Cards.CountAtLeast(2, x => x.IsSelected));

			NotCommand = new RelayCommand(() => SelectedCard.AddNot(),
				() => SelectedCard != null && SelectedCard.IsEmpty == false);

			// Ungroup is offered only when a selected card holds more than a single cell.
			UngroupCommand = new RelayCommand(() => Ungroup(Cards.Where(x => x.IsSelected).ToList()),
				() => Cards.Any(x => x.IsSelected && !x.ContainsSingleCell));

			// The trailing empty card cannot be removed, and neither can the only card left; with
			// no card given (nothing selected) there is nothing to remove.
			RemoveCardCommand = new RelayCommand<HandStrengthCardViewModel>(RemoveCard,
				(a) => a != null && Cards.Count > 1 && a.IsEmpty == false);
		}

		public ICommand AndCommand
		{
			get => _andCommand;
			set => _andCommand = value;
		}

		public ICommand OrCommand
		{
			get => _orCommand;
			set => _orCommand = value;
		}

		public ICommand NotCommand
		{
			get => _notCommand;
			set => _notCommand = value;
		}

		public ICommand UngroupCommand
		{
			get => _ungroupCommand;
			set => _ungroupCommand = value;
		}

		public RelayCommand<HandStrengthCardViewModel> RemoveCardCommand
		{
			get => _removeCardCommand;
			set => _removeCardCommand = value;
		}
		#endregion
		#endregion

		#region Public Methods
		[UsedImplicitly]
		public void GroupSelection(HandStrengthOperators @operator)
		{
			// Empty cards are filtered out, so the trailing placeholder never joins a group even
			// when it is selected.
			var cards = Cards
				.Where(x => x.IsSelected && x.IsEmpty == false)
				.ToList();
			if(cards.Count <= 0)
			{
				return;
			}

			using(new UndoTransaction(_undoRedoManager, "GroupsSelection"))
			{
				var newCard = new HandStrengthCardViewModel(new HandStrengthCard(), _undoRedoManager, this);

				foreach(var card in cards)
				{
					// A single-cell card contributes its items directly instead of nesting. For
					// example, with A being one cell a, B a group and C one cell c, grouping with
					// And gives a, And, B, And, c.
					if(card.ContainsSingleCell)
					{
						card.Items.ForEach(x => { newCard.AddItem(x); });
					}
					else
					{
						newCard.AddItem(card);
					}

					// An operator is placed after each card except the last, so n cards yield n-1
					// operators.
					if(card != cards.Last())
					{
						newCard.AddItem(new HandStrengthCardOperatorViewModel(
							new HandStrengthCardOperator
							{
								Operator = @operator
							}, _undoRedoManager, newCard));
					}

					RemoveCard(card);
				}

				// The group goes to the front of the row, and InsertCard records its own undo step
				// inside the same transaction.
				InsertCard(0, newCard);

				ClearSelection();
				newCard.UnselectAllChildren();
				// Two operators can end up side by side after flattening; this merges each such
				// pair into one.
				CountOneChildOperators(newCard);
			}
		}

		/// <summary>
		/// Деление карт на отдельные.
		/// </summary>
		/// <param name="cards">Карты которые нужно разделить.</param>
		public void Ungroup(List<HandStrengthCardViewModel> cards)
		{
			using(new UndoTransaction(_undoRedoManager, "Ungroup"))
			{
				// Все ячейки из выделенных карт.
				var cells = cards.SelectMany(x => x.GetAllCells());

				// The cells query is lazy and is enumerated here, before the original cards are
				// removed on the next step.
				foreach(var cell in cells)
				{
					var newCard = new HandStrengthCardViewModel(null, _undoRedoManager, this);
					newCard.AddItem(cell);
					// AddCard places each new single-cell card just before the trailing empty
					// card, in the order the cells were returned.
					AddCard(newCard);
				}

				cards.ForEach(RemoveCard);
			}
		}

		private void CountOneChildOperators(HandStrengthCardViewModel a)
		{
			for(int i = 1; i < a.Items.Count; i++)
			{
				var curI = a.Items[i];
				var curPrevI = a.Items[i - 1];

				// Only a pair of adjacent operator items is rewritten; any pair that contains a
				// cell or card is left alone.
				if(!(curI is HandStrengthCardOperatorViewModel) || !(curPrevI is HandStrengthCardOperatorViewModel))
				{
					continue;
				}

				var selectedOperator = ((HandStrengthCardOperatorViewModel) curI).SelectedOperator;
				var prevSelectedOperator = ((HandStrengthCardOperatorViewModel) curPrevI).SelectedOperator;

				// Not after And becomes AndNot, Not after Or becomes OrNot, and every other
				// operator pair collapses to Or.
				var setOperator = HandStrengthOperators.Or;
				if(selectedOperator == HandStrengthOperators.Not && prevSelectedOperator == HandStrengthOperators.And)
				{
					setOperator = HandStrengthOperators.AndNot;
				}
				else if(selectedOperator == HandStrengthOperators.Not && prevSelectedOperator == HandStrengthOperators.Or)
				{
					setOperator = HandStrengthOperators.OrNot;
				}

				a.InsertItem(i, new HandStrengthCardOperatorViewModel(
						new HandStrengthCardOperator
						{
							Operator = setOperator
						}, _undoRedoManager, a));
				a.RemoveItem(curI);
				a.RemoveItem(curPrevI);

				// After the insert at i, the old pair sits at i-1 and i+1; removing both leaves
				// the merged operator at i-1. Stepping back makes the next pass compare that
				// merged operator with the item following it.
				i--;
			}
		}
		#endregion

		#region Private Methods
		public void AddCard(HandStrengthCardViewModel card, bool toPushUndo = true)
		{
			// This keeps the placeholder last. With three cards and an empty last one, the index
			// is 2; with three non-empty cards, it is 3.
			var index = Cards.Count > 0 && Cards.Last().IsEmpty ? Cards.Count - 1 : Cards.Count;
			InsertCard(index, card, toPushUndo);
		}

		/// <summary>
		/// Вставляет card в позицию в index. Все элементы сдвигаются, кроме последнего «пустого» элемента.
		/// </summary>
		/// <param name="index">Позиция в которую вставлятся элемент. Это не настоящая позиция в массиве.</param>
		/// <param name="card">Элемент который нужно вставить.</param>
		/// <param name="toPushUndo">Записывать ли операцию в историю отмены.</param>
		public void InsertCard(int index, HandStrengthCardViewModel card, bool toPushUndo = true)
		{
			if(toPushUndo)
			{
				// The undo entry is the matching RemoveCard. When toPushUndo is false, nothing is
				// recorded.
				_undoRedoManager.Push(new UndoRedoOperation<HandStrengthExpressionPanelViewModel>(x => x.RemoveCard(card)),
					this, nameof(InsertCard));
			}

			Cards.Insert(index, card);
		}

		public void RemoveCard(HandStrengthCardViewModel card)
		{
			// The index is captured before removal so that undo can put the card back at the same
			// position.
			var index = Cards.IndexOf(card);
			_undoRedoManager.Push(
				new UndoRedoOperation<HandStrengthExpressionPanelViewModel>(x => x.InsertCard(index, card)), this,
					nameof(RemoveCard));

			Cards.Remove(card);

			if(SelectedCard == card)
			{
				SelectedCard = null;
				// Selection moves to the card that slid into the freed index, or to the last card
				// when the removed card was at the end.
				if(Cards.Count > index)
				{
					Cards[index].IsSelected = true;
					SelectedCard = Cards[index];
				}
				else if(Cards.Count > 0)
				{
					Cards[Cards.Count - 1].IsSelected = true;
					SelectedCard = Cards[Cards.Count - 1];
				}
			}

			if(SelectedCard != null)
			{
				// This assumes the selected card has at least one cell.
				SelectedCard.GetAllCells().First().IsSelected = true;
			}
		}

        /// <inheritdoc />
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
		{
			// With Ctrl held, child selections in all cards are cleared and only the root card of
			// the clicked item is toggled, which lets several top-level cards be selected for And,
			// Or or Ungroup.
			if(args.IsControlPressed)
			{
				foreach(var hsCardCellViewModel in Cards)
				{
					hsCardCellViewModel.UnselectAllChildren();
				}

				var rootCard = GetRootCard(args.Source);
				rootCard.IsSelected = !rootCard.IsSelected;
			}
			else
			{
				ClearSelection();
				SelectedCard = GetRootCard(args.Source);
				SelectedCard.IsSelected = true;

				// When a cell is clicked, both the cell and its root card are selected, so
				// NotCommand and RemoveCardCommand act on that root card.
				if(args.Source is HandStrengthCardCellViewModel)
				{
					((HandStrengthCardCellViewModel) args.Source).IsSelected = true;
				}
			}

			args.Handled = true;
		}

		/// <summary>
		/// Обновляет карту полотенчика, проверяет стоит ли ее заполнить или убрать.
		/// </summary>
		public void UpdateEmptyCard()
		{
			// At least one card must exist, since Last throws on an empty collection.
			var last = Cards.Last();
			if(!last.IsEmpty)
			{
				AddCard(new HandStrengthCardViewModel(new HandStrengthCard
				{
					Items = new List<ProtoObject>
					{
						new HandStrengthCardCell()
					}
				}, _undoRedoManager, this));
			}
			else if(Cards.Count > 1 && Cards.PrevLast().IsEmpty)
			{
				// This drops one of two trailing empty cards; the step below removes any other
				// empty card, so at most one empty card survives, and it is the last.
				Cards.Remove(last);
			}

			last = Cards.LastOrDefault(x => x.IsEmpty);
			// Удаление пустых элементов, кроме последнего.
			Cards.Remove(x => x != last && x.IsEmpty);
		}

		public void ClearSelection()
		{
			foreach(var card in Cards)
			{
				card.IsSelected = false;
				card.UnselectAllChildren();
				// If Cards is empty, this line never runs and SelectedCard keeps its value.
				SelectedCard = null;
			}
		}

		public void UpdateFirstCard()
		{
			foreach(var card in Cards)
			{
				card.IsFirstItem = false;
			}

			// This needs a non-empty Cards; the first flag is cleared on every card and then set
			// only on index 0.
			Cards[0].IsFirstItem = true;
		}

		public HandStrengthCardViewModel GetRootCard(object item)
		{
			// This returns the top-level card that is the item or contains it, or null when no
			// card does.
			return Cards.FirstOrDefault(x => x == item || x.ContainsChild(item));
		}
		#endregion
		#region Event Handlers
		private void CardsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// It runs after every add, insert or remove in Cards, so the derived properties never
			// lag the collection.
			UpdateRootCards();

			UpdateFirstCard();

			CountTreeLevel();
			UpdateIsDefault();
		}

		/// <summary>
		/// Follows the changes inside each card of the panel.
		/// </summary>
		private void CardsSubscriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Unsubscribing removed cards stops a card that is no longer in the row from
			// triggering panel refreshes.
			if(e.OldItems != null)
			{
				foreach(HandStrengthCardViewModel card in e.OldItems)
				{
					card.ChildCardAdded -= ChildCardAdded;
					card.ChildCardRemoved -= ChildCardRemoved;
				}
			}

			if(e.NewItems != null)
			{
				foreach(HandStrengthCardViewModel card in e.NewItems)
				{
					card.ChildCardAdded += ChildCardAdded;
					card.ChildCardRemoved += ChildCardRemoved;
				}
			}
		}

		private void ChildCardRemoved(HandStrengthCardViewModel card)
		{
			// Events from cards that are no longer top-level are ignored.
			if(Cards.Contains(card))
			{
				UpdateEmptyCard();
				UpdateIsDefault();
				UpdateRootCards();
			}
		}

		private void ChildCardAdded(HandStrengthCardViewModel card)
		{
			CountTreeLevel();
			UpdateRootCards();
		}
		#endregion

		private void UpdateIsDefault()
		{
			// True when every card is empty, for example when only the placeholder remains, and
			// also when Cards is empty.
			IsDefault = Cards.All(x => x.IsEmpty);
		}

		public IEnumerable<HandStrengthCardViewModel> GetAllCards()
		{
			// Union joins the top-level cards with all their descendants and drops duplicates.
			return Cards.Union(Cards.SelectMany(x => x.GetAllCards()));
		}

		private void CountTreeLevel()
		{
			Cards.ForEach(x =>
			{
				// Top-level cards are level 1, and each card pushes levels down to its own
				// children; MaxCardsTreeLevel is the deepest level found.
				x.TreeLevel = 1;
				x.UpdateChildTreeLevels();
			});

			MaxCardsTreeLevel = GetAllCards().MaxOrDefault(x => x.TreeLevel);
		}

		private void UpdateRootCards()
		{
			Cards.ForEach(x =>
			{
				// Each top-level card is marked as root, and all of its descendants are then
				// marked as not root.
				x.IsRootCard = true;
				x.GetAllCards().ForEach(y => y.IsRootCard = false);
			});
		}
	}
}
