using System;
using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Orders tree items alphabetically by their shown name (folder name or entity name),
    /// ignoring case.
    /// </summary>
    public class TreeItemsSortComparer : IComparer<ITreeItem>
    {
        public int Compare(ITreeItem x, ITreeItem y)
        {
            return string.Compare(GetName(x), GetName(y), StringComparison.CurrentCultureIgnoreCase);
        }

        private static string GetName(ITreeItem item)
        {
            return item is FolderTreeItem folder ? folder.FolderName : item?.ToString();
        }
    }
}
