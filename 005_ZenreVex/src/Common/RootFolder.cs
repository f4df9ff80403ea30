using System;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// The top folder of a tree shown in a window. Its full path is the directory the tree
    /// mirrors, so the paths of all folders below it are paths on disk. It keeps the item the user
    /// last picked (SelectedItem) and deletes the selection.
    /// </summary>
    public class RootFolder : FolderTreeItem, IParentWindowClosingObserver
    {
        private readonly string directory;
        private ITreeItem selectedItem;

        public RootFolder(string folderName, string directory, UndoRedoManager undoRedoManager, ITreeObserver observer)
            : base(folderName, null, undoRedoManager, observer)
        {
            this.directory = directory;
            IsExpanded = true;
        }

        public event Action<object> SelectedItemChanged;

        [CompareIgnore]
        public ITreeItem SelectedItem
        {
            get => selectedItem;
            set
            {
                if (selectedItem == value)
                    return;

                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                SelectedItemChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// The selected item when it is a folder, else null.
        /// </summary>
        public FolderTreeItem SelectedFolder => SelectedItem as FolderTreeItem;

        public override string GetFullPath()
        {
            return directory;
        }

        public override string GetPartialPath()
        {
            return directory;
        }

        public void Select(ITreeItem item)
        {
            item.Select(true);
            SelectedItem = item;
        }

        public void ClearSelection()
        {
            UnselectAll();
            SelectedItem = null;
        }

        /// <summary>
        /// Deletes every selected item; an item inside a selected folder goes with its folder.
        /// </summary>
        public virtual void DeleteSelectionExecute()
        {
            var selection = GetAllSelectedChildren().ToList();

            foreach (var item in selection.Where(x => !selection.OfType<FolderTreeItem>().Any(folder => folder != x && folder.Contains(x))))
            {
                item.ParentFolder.RemoveItem(item, false);
                item.OnDeleted();
            }

            SelectedItem = null;
        }

        public virtual void OnParentWindowClosing()
        {
        }
    }
}
