/*
 * Editable list of folder view models. Adding an item asks the user for a directory and appends
 * it.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Config
{
	public class FoldersListViewModel : ListViewModel<FolderModel, FolderViewModel>
	{
		public FoldersListViewModel(List<FolderModel> model, UndoRedoManager undoRedoManager = null) : base(model, undoRedoManager)
		{
		}

		public override void OnAddNewItemExecute()
		{
			string path = Workflow.Get<IFileDialogs>().ChooseDirectory(null);
			// A cancelled dialog adds nothing to the list.
			if (path == null)
			{
				return;
			}
			this.AddItem(new FolderViewModel(new FolderModel { Path = path }, true, null));
		}
	}
}
