namespace ZenreVex.Common
{
    /// <summary>
    /// Told about structural changes of a folder tree (for example to keep folders on disk in
    /// step).
    /// </summary>
    public interface ITreeObserver
    {
        void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination);

        void OnFolderDeleted(FolderTreeItem folder);

        void OnFolderCreated(FolderTreeItem folder);

        void OnFolderRenamed(FolderTreeItem folder, string previousFolderName);
    }
}
