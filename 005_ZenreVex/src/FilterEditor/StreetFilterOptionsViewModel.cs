/*
 * Wraps a street filter options model for one betting street, exposing its street details and an
 * editable list of action rows. SetModel builds row view models from the model's non-default rows
 * and appends one empty row, and GetModel writes back only the non-default parts. Each insertion
 * or removal through the public methods runs inside an undo transaction and, when it records
 * history, pushes the inverse operation onto the shared undo manager. Every collection change
 * re-marks which row is first.
 */
namespace ZenreVex.FilterEditor
{
	using ZenreVex.Common.UndoRedo.Zenmenia;
	using ZenreVex.Model;
	using ZenreVex.Poker;
	using global::Common;
	using static global::Common.Workflow;
	using System.Collections.ObjectModel;
	using System.Linq;

	public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions>
	{
		private readonly UndoRedoManager undoRedoManager;
		private Streets street;
		private bool isPreflopStreet;
		private StreetDetailsViewModel streetDetailsViewModel;
		private ObservableCollection<ActionRowViewModel> actionRows;
		private RelayCommand<ActionRowViewModel> removeActionRowCommand;

		/// <summary>
		/// Adding and removing rows go to undoRedoManager, the history of the actions tab.
		/// </summary>
		public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedoManager)
			: base(model, false)
		{
			this.undoRedoManager = undoRedoManager;
			this.Street = street;
			this.IsPreflopStreet = street == Streets.Preflop;
			this.actionRows = new ObservableCollection<ActionRowViewModel>();
			this.actionRows.CollectionChanged += this.ActionRowsOnCollectionChanged;
			this.RemoveActionRowCommand = new RelayCommand<ActionRowViewModel>(this.RemoveActionRow);
			// The row collection and its change handler must exist before SetModel adds rows into
			// it.
			this.SetModel(model);
		}

		public override void SetModel(StreetFilterOptions model)
		{
			this.StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails(), this.Street, true);
			// Default rows are skipped, and pushUndo is false so that loading a model records no
			// undo history.
			model.ActionRows.Where(x => !x.IsDefault()).ForEach(x => this.AddActionRow(new ActionRowViewModel(x, this.undoRedoManager, this), false));

			// The trailing empty row is where the user enters a new action.
			this.AddEmptyActionRow(false);
			this.UpdateIsFirstInList();
		}

		public override StreetFilterOptions GetModel(StreetFilterOptions model)
		{
			model.Street = this.Street;
			// Default details are stored as null, and SetModel turns null back into a new
			// StreetDetails.
			model.StreetDetails = this.StreetDetails.IsDefault ? null : this.StreetDetails.GetModel();
			// Default rows, such as the trailing empty row, are not saved.
			model.ActionRows = this.ActionRows.Where(x => !x.IsDefault).Select(x => x.GetModel()).ToList();
			return model;
		}

		public Streets Street
		{
			get => this.street;
			set => this.street = value;
		}

		public bool IsPreflopStreet
		{
			get => this.isPreflopStreet;
			set => this.isPreflopStreet = value;
		}

		public StreetDetailsViewModel StreetDetails
		{
			get => this.streetDetailsViewModel;
			set => this.streetDetailsViewModel = value;
		}

		public ObservableCollection<ActionRowViewModel> ActionRows
		{
			get =>
				this.actionRows;
			set
			{
				this.actionRows = value;
				this.RaisePropertyChanged(() => this.ActionRows);
			}
		}

		public RelayCommand<ActionRowViewModel> RemoveActionRowCommand
		{
			get => this.removeActionRowCommand;
			set => this.removeActionRowCommand = value;
		}

		public void AddEmptyActionRow(bool pushUndo = true)
		{
			this.AddActionRow(new ActionRowViewModel(new ActionRow(), this.undoRedoManager, this), pushUndo);
		}

		public void AddActionRow(ActionRowViewModel action, bool pushUndo = true)
		{
			this.InsertActionRow(this.ActionRows.Count, action, pushUndo);
		}

		public void InsertActionRow(int index, ActionRowViewModel action, bool pushUndo = true)
		{
			using (new UndoTransaction(this.undoRedoManager, "InsertActionRow"))
			{
				if (pushUndo)
				{
					// The inverse of this insertion is removing the same row instance.
					this.undoRedoManager.Push(new UndoRedoOperation<StreetFilterOptionsViewModel>(x => x.RemoveActionRow(action)), this);
				}

				this.ActionRows.Insert(index, action);
			}
		}

		public void RemoveActionRow(ActionRowViewModel action)
		{
			using (new UndoTransaction(this.undoRedoManager, "RemoveActoinRow"))
			{
				var index = this.ActionRows.IndexOf(action);
				// A row not in the list is ignored, with no undo entry and no event.
				if (index == -1)
				{
					return;
				}

				// The index is captured before removal so undo reinserts the row at the same
				// position, e.g. removing the row at index 2 pushes InsertActionRow(2, action).
				this.undoRedoManager.Push(new UndoRedoOperation<StreetFilterOptionsViewModel>(x => x.InsertActionRow(index, action)), this);

				//fix select
				action.IsSelected = false;
				this.ActionRows.Remove(action);

				// Selection moves to the row that took the removed one's place, or to the last row
				// if it was at the end, e.g. removing index 3 of 4 rows leaves 3, so index 2 is
				// selected.
				if (this.ActionRows.Count > index)
				{
					this.ActionRows[index].IsSelected = true;
				}
				else if (this.ActionRows.Count > 0)
				{
					this.ActionRows.Last().IsSelected = true;
				}

				foreach (var actionInFilter in action.Actions)
				{
					actionInFilter.IsSelected = false;
				}

				EventAggregator.GetEvent<ActionRowRemoved>().Publish(action);
			}
		}

		public void OnChildRowItemsChanged(ActionRowViewModel actionRow)
		{
			// The last row is captured before pruning so it survives even when empty.
			var lastActionRow = this.ActionRows.Last();
			//remove empty, uniq, last action rows
			this.ActionRows.RemoveAll(x =>
				x.IsActionsEmpty
				&& !ReferenceEquals(lastActionRow, x)
				&& !ReferenceEquals(x, actionRow));

			// The changed row is removed through RemoveActionRow, so its removal is undoable and
			// publishes ActionRowRemoved, unlike the rows pruned above.
			if (actionRow != null && actionRow.IsActionsEmpty)
			{
				this.RemoveActionRow(actionRow);
			}

			//last is always empty
			if (lastActionRow.IsActionsEmpty)
			{
				return;
			}

			// The previous last row now has actions, so a fresh empty row is appended without an
			// undo entry.
			this.AddActionRow(new ActionRowViewModel(new ActionRow(), this.undoRedoManager, this), false);
		}

		public void UpdateIsFirstInList()
		{
			// All flags are cleared first so a row that moved away from the front loses its mark;
			// an empty list leaves none set.
			this.ActionRows.ForEach(x => x.IsFirstInList = false);
			var firstActionRow = this.ActionRows.FirstOrDefault();
			if (firstActionRow != null)
			{
				firstActionRow.IsFirstInList = true;
			}
		}

		private void ActionRowsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			this.UpdateIsFirstInList();
		}
	}
}
