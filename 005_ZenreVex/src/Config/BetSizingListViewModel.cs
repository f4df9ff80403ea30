/*
 * Manages the editable list of bet sizing options, keeping it at no more than 63 entries. Each new
 * or pasted option gets a short id not already used in the list, and pasted options go in right
 * after the selected one as a single undoable step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.ObjectCopier;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	/// <summary>
	/// View Model for ObjectList of BetSizings on ConfigBetSizing tab.
	/// </summary>
	public class BetSizingListViewModel : Common.ListViewModel<BetSizingOption, BetSizingOptionViewModel>
	{
		public BetSizingListViewModel(List<BetSizingOption> model, UndoRedoManager undoRedoManager = null) : base(model, undoRedoManager)
		{
		}

		public override bool AddNewItemCanExecute()
		{
			return base.AddNewItemCanExecute() && Items.Count < 63; // (7*9)
		}

		public override BetSizingOption CreateNewItemModel()
		{
			return new BetSizingOption()
			{
				IdShort = IdHelper.GenerateUniqueShortId(Items.Select(x => x.Model.IdShort).ToList())
			};
		}

		public override void PasteExecute(BetSizingOptionViewModel source)
		{
			var copier = ObjectCopierHelper.GetCopier(typeof(BetSizingOption));
			if (copier == null)
			{
				throw new InvalidOperationException(string.Format("Can't get copier for type \"{0}\"", typeof(BetSizingOption)));
			}

			// Buffered options are cloned first, so the list receives copies rather than the
			// buffered objects, and the size check below counts the whole batch.
			var o1 = Common.Buffer.GetData<List<BetSizingOption>>().Select(copier.Clone<BetSizingOption>).ToList();
			// The paste is refused as a whole when it would exceed 63, so a batch is never
			// inserted partially.
			if (Items.Count + o1.Count > 63)
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.Config.BetSizingsNotMore63);
				return;
			}


			// With no selection the index starts at the last item, so the pre-increment below
			// appends. For example, with the source at index 2, two pasted items land at 3 and 4
			// in buffer order.
			var index = source != null ? Items.IndexOf(source) : Items.Count - 1;

			using (new UndoTransaction(UndoRedoManager, "PasteExecute"))
			{
				foreach (var item in o1)
				{
					// Ids are recomputed for each item against the growing list, so pasted items
					// also differ from each other.
					item.IdShort = IdHelper.GenerateUniqueShortId(Items.Select(x => x.Model.IdShort).ToList());

					index++;
					InsertItem(CreateViewModelInstance(item), index);
				}
			}
		}

	}
}
