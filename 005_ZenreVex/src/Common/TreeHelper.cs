namespace ZenreVex.Common
{
    public static class TreeHelper
    {
        /// <summary>
        /// The topmost folder above the item (the item itself when it is a folder without a
        /// parent).
        /// </summary>
        public static FolderTreeItem GetRootFolder(ITreeItem item)
        {
            var folder = item as FolderTreeItem ?? item.ParentFolder;

            while (folder?.ParentFolder != null)
                folder = folder.ParentFolder;

            return folder;
        }

        /// <summary>
        /// Where the item is on disk: a folder's full path (a root folder's path is its
        /// directory), and for other items the path of their folder plus their own part.
        /// </summary>
        public static string GetAbsolutePath(this ITreeItem item)
        {
            if (item is FolderTreeItem folder)
                return folder.GetFullPath();

            return GetAbsolutePath(item.ParentFolder) + "\\" + item.GetPartialPath();
        }
    }
}
