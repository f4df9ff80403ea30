using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// A node of a folder tree: a folder or an entity item.
    /// </summary>
    public interface ITreeItem : ISelectable
    {
        FolderTreeItem ParentFolder { get; set; }

        void Select(bool toSelect = true);

        /// <summary>
        /// The part of the path this node adds below its parent folder.
        /// </summary>
        string GetPartialPath();

        object GetDragData();

        void OnDeleted();

        ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer);
    }
}
