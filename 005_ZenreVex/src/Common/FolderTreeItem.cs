/*
 * Models a folder node in an in-memory tree: it holds an ordered child list and a parent link, and
 * exposes selection, expansion, edit and search flags through property-change notifications.
 * Inserts, removals, moves and renames push inverse operations onto the shared UndoRedoManager,
 * with batches grouped in UndoTransaction scopes. Moves, renames and deletions are reported to the
 * ITreeObserver. Paste and drop go through PasteCanExecute, CanReceive and CanMoveItems first,
 * which stop a folder from landing inside its own subtree, beside a sibling of the same name, or
 * under a different root. Recursive traversals collect all, selected, visible or search-hit
 * descendants.
 */
#region Usings

using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Properties;

#endregion

namespace ZenreVex.Common
{
    public partial class FolderTreeItem : ObservableObject, ITreeItem, ISelectable, IHasParent, IExpandable,
        ISearchableItemsProvider, ISearchableFolder, IDataErrorInfo
    {
        #region Fields

        #region Public Fields
        
        /// <summary>
        /// Set once in the constructor and passed on to clones. Every undo push in this class
        /// targets it.
        /// </summary>
        [CompareIgnore]
        public readonly UndoRedoManager UndoRedoManager;
        
        #endregion

        #region Private Fields
        
        private ObservableCollection<ITreeItem> _children = new ObservableCollection<ITreeItem>();
        private FolderTreeItem _parentFolder;
        /// <summary>
        /// Receives the rename, move and delete notifications. It is dereferenced without a null
        /// check in FolderName, MoveItem and OnDeleted, so those paths need it set.
        /// </summary>
        private ITreeObserver _observer;
        private bool _isSelected;
        private bool _isInEditMode;

        private string _folderName;

        private bool _isExpanded;
        private bool _hasSearchedItems;

        private ICommand _pasteCommand;
        private ICommand _renameCommand;
        
        #endregion
        
        #endregion

        #region Constructors

        /// <summary>
        /// Commands are built here, so PasteCommand and RenameCommand are ready as soon as the
        /// folder exists. The folder is not added to parentFolder.Children here; callers do that
        /// through AddItem or InsertItem.
        /// </summary>
        public FolderTreeItem(string folderName, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager, ITreeObserver observer)
        {
            _folderName = folderName;
            _parentFolder = parentFolder;
            UndoRedoManager = undoRedoManager;
            _observer = observer;
            InitializeCommands();
        }

        #endregion

        #region Public Properties
        
        public ObservableCollection<ITreeItem> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        public FolderTreeItem ParentFolder
        {
            get { return _parentFolder; }
            set { _parentFolder = value; }
        }

        [CompareIgnore]
        public ITreeObserver Observer
        {
            get { return _observer; }
            set { _observer = value; }
        }

        [CompareIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public void Select(bool toSelect = true)
        {
            IsSelected = toSelect;
        }

        [CompareIgnore]
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                _isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }

        /// <summary>
        /// The setter silently ignores a value that duplicates a sibling's name, ignoring case, or
        /// that DirectoryHelper.VerifyFolderName rejects. A rename only counts when both the old
        /// and new names are non-null and they differ. The observer hears of a rename only while
        /// the folder is in edit mode. Undo restores the old name through this same setter, so it
        /// passes the same checks.
        /// </summary>
        public string FolderName
        {
            get { return _folderName; }
            set
            {
                if (IsNameInvalid(value))
                    return;

                if (!DirectoryHelper.VerifyFolderName(value))
                    return;

                var oldValue = _folderName;

                // Ordinal comparison, so changing "docs" to "Docs" is a rename. The sibling check
                // ignores the folder itself, so a case-only change is allowed.
                bool folderRenamed = _folderName != null && value != null && value != _folderName;

                _folderName = value;

                if (folderRenamed && IsInEditMode)
                    Observer.OnFolderRenamed(this, oldValue);

                if (folderRenamed && oldValue != null)
                    UndoRedoManager.Push(
                        new UndoRedoOperation<FolderTreeItem>(folder => folder.FolderName = oldValue),
                        this, "Rename Folder");

                RaisePropertyChanged(nameof(FolderName));
            }
        }

        [CompareIgnore]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// The untyped Parent of IHasParent maps onto ParentFolder. The setter casts, so assigning
        /// anything other than a FolderTreeItem or null throws InvalidCastException.
        /// </summary>
        public object Parent
        {
            get { return ParentFolder; }
            set { ParentFolder = (FolderTreeItem) value; }
        }

        public bool HasSearchHitedItems
        {
            get { return _hasSearchedItems; }
            set
            {
                _hasSearchedItems = value;
                RaisePropertyChanged(nameof(HasSearchHitedItems));
            }
        }

        public ICommand PasteCommand
        {
            get { return _pasteCommand; }
            set { _pasteCommand = value; }
        }

        public ICommand RenameCommand
        {
            get { return _renameCommand; }
            set { _renameCommand = value; }
        }

        #endregion
        
        #region Private Methods
        
        private void InitializeCommands()
        {
            PasteCommand = new RelayCommand(PasteExecute, PasteCanExecute);
            RenameCommand = new RelayCommand(RenameExecute);
        }
        
        /// <summary>
        /// The UndoTransaction groups every undo entry pushed while moving the pasted items. An
        /// empty list returns inside the using block, so the transaction is still disposed.
        /// </summary>
        private void PasteExecute()
        {

            using (new UndoTransaction(UndoRedoManager, "FolderTreeItem.PasteExecute"))
            {
                var items = Buffer.GetData<List<ITreeItem>>();

                if (items != null)
                {
                    if (items.Count == 0)
                        return;

                    MoveItems(items);
                    IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Items on the buffer must belong to the same root as this folder. Only the first item's
        /// root is compared, so the whole list is taken to share one tree.
        /// </summary>
        private bool PasteCanExecute()
        {
            var items = Buffer.GetData<List<ITreeItem>>();

            if (items == null)
                return false;

            if (items.Count == 0)
                return false;

            if(TreeHelper.GetRootFolder(this) != TreeHelper.GetRootFolder(items.First()))
                return false;

            // Paste is refused if any item is this folder, is already a direct child, is an
            // ancestor of this folder, or is a folder whose name matches a subfolder here,
            // case-insensitively.
            if (items.Any(IsParentToCheck))
                return false;

            return true;
        }

        /// <summary>
        /// Each item goes through MoveItem with its default insertion index 0, so every item lands
        /// at the front. Moving [x, y] therefore leaves y first, then x, ahead of the existing
        /// children.
        /// </summary>
        public void MoveItems(List<ITreeItem> items, bool toPushUndo = true, bool toNotifyObserver = true)
        {
            if (items == null || items.Count == 0)
                return;

            using (new UndoTransaction(UndoRedoManager, "MoveItems"))
            {
                foreach (var item in items)
                    MoveItem(item, toPushUndo, toNotifyObserver);
            }
        }

        public void MoveItem(ITreeItem item, bool toPushUndo = true, bool toNotifyObserver = true,
            int insertionIndex = 0)
        {
            // The original index is read before removal so the undo step can put the item back
            // where it was. For example, an item at index 3 of its origin is moved back to index 3
            // on undo.
            var originFolder = item.ParentFolder;

            var insertionIndexBuf = originFolder.Children.IndexOf(item);

            if (toPushUndo)
                UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => originFolder.MoveItem(
                        item, true, true, insertionIndexBuf)),
                        this, "MoveBack to " + originFolder.FolderName);

            // Both the removal and the insertion pass toPushUndo false. The single MoveBack entry
            // pushed above is the whole undo record for the move.
            item.ParentFolder.RemoveItem(item, false);
            InsertItem(insertionIndex, item, false);

            if (toNotifyObserver)
                Observer.OnItemMoved(item, originFolder, this);
        }

        public string GetAbsolutePath()
        {
            return TreeHelper.GetAbsolutePath(this);
        }

        public virtual string GetPartialPath()
        {
            return FolderName;
        }

        public virtual string GetFullPath()
        {
            // A root has a null ParentFolder, so the null-conditional concatenates as an empty
            // string and the path starts with a separator. Root "A" with child "B" gives "\A\B".
            return ParentFolder?.GetFullPath() + "\\" + FolderName;
        }

        /// <summary>
        /// Lazy pre-order, depth-first walk: each child is yielded before that child's own
        /// descendants. Changing Children while enumerating throws from the ObservableCollection
        /// enumerator.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllChildren()
        {
            foreach (var x in Children)
            {
                yield return x;

                if (x is FolderTreeItem folder)
                    foreach (ITreeItem y in folder.GetAllChildren())
                        yield return y;
            }
        }

        /// <summary>
        /// Yields nothing unless this folder is expanded, and descends only into expanded
        /// subfolders. The result is the selected items a user could actually see below this node.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllVisibileSelection()
        {
            if (!IsExpanded)
                yield break;

            foreach (var item in Children.Where(x => x.IsSelected))
                yield return item;

            foreach (var x in Children.OfType<FolderTreeItem>())
            {
                if (!x.IsExpanded)
                    continue;
                foreach (var item in x.GetAllVisibileSelection())
                    yield return item;
            }
        }

        /// <summary>
        /// Walks only folders flagged HasSearchHitedItems. It yields selected direct children that
        /// implement ISearchableItem and meet the criteria, then selected child folders with hits,
        /// then recurses into every child folder that has hits.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllVisibleSelectionInSearchMode()
        {
            if (!HasSearchHitedItems)
                yield break;

            foreach (var item in Children.OfType<ISearchableItem>().Where(x => x.HitsSearchCriteria)
                .Cast<ITreeItem>().Where(x => x.IsSelected))
                yield return item;

            foreach (var folder in GetChildFolders().Where(x => x.IsSelected && x.HasSearchHitedItems))
                yield return folder;

            foreach (var folder in Children.OfType<FolderTreeItem>().Where(x => x.HasSearchHitedItems))
            {
                foreach (var item in folder.GetAllVisibleSelectionInSearchMode())
                    yield return item;
            }
        }
        
        /// <summary>
        /// Produces display order: subfolders first, sorted by TreeItemsSortComparer, each followed
        /// by its own sorted visible contents when expanded. Non-folder children come last, also
        /// sorted. This folder's own IsExpanded is not checked.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllVisibleChildrenSorted()
        {
            FolderTreeItem folderTreeItem = this;
            List<ITreeItem> folders = folderTreeItem.GetChildFolders().Cast<ITreeItem>().ToList();

            if (folders.Count > 0)
            {
                folders.Sort(new TreeItemsSortComparer());

                foreach (ITreeItem folder in folders)
                {
                    yield return folder;

                    var asFolder = ((FolderTreeItem) folder);

                    if (!asFolder.IsExpanded)
                        continue;

                    foreach (ITreeItem item in asFolder.GetAllVisibleChildrenSorted())
                        yield return item;
                    
                }
            }

            List<ITreeItem> items = folderTreeItem.GetChildrenExceptFolders().ToList();

            if (items.Count <= 0)
                yield break;

            items.Sort(new TreeItemsSortComparer());

            foreach (ITreeItem item in items)
                yield return item;
        }

        public IEnumerable<ITreeItem> GetChildrenExceptFolders()
        {
            return Children.Where(x => !(x is FolderTreeItem));
        }

        public void AddItem(ITreeItem item, bool toPushUndo = true)
        {
            InsertItem(Children.Count, item, toPushUndo);
        }
        
        /// <summary>
        /// The undo entry removes the item again. The parent link is set before insertion, so
        /// observers of Children already see the new ParentFolder. An index outside 0..Count makes
        /// Children.Insert throw.
        /// </summary>
        public void InsertItem(int index, ITreeItem item, bool toPushUndo = true)
        {
            // The undo push is skipped when no UndoRedoManager is set or toPushUndo is false.
            // Clone depends on this to build copies without recording history.
            if (UndoRedoManager != null & toPushUndo)
                UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => RemoveItem(item, true)), this,
                    "FolderTreeItem.RemoveItem");

            item.ParentFolder = this;
            Children.Insert(index, item);
        }
        
        public void RemoveItemIfExists(ITreeItem item, bool toPushUndo)
        {
            if (Children.Contains(item))
                RemoveItem(item, toPushUndo);
        }

        /// <summary>
        /// Returns false and records nothing when the item is not a direct child. Otherwise the
        /// undo entry re-inserts the item at its captured index, so order survives a round trip.
        /// </summary>
        public bool RemoveItem(ITreeItem item, bool toPushUndo = true)
        {
            var index = Children.IndexOf(item);

            if (index < 0)
                return false;

            if (UndoRedoManager != null & toPushUndo)
                UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => InsertItem(index, item, true)), 
                                                             this, "FolderTreeItem.AddItem");

            Children.Remove(item);
            return true;
        }

        public void UnselectAll()
        {
            GetAllChildren().ForEach(item => item.Select(false));
        }

        public IEnumerable<ITreeItem> GetAllSelectedChildren()
        {
            return GetAllChildren().Where(item => item.IsSelected);
        }

        public bool Contains(ITreeItem item, bool toIncludeSubFolders = true)
        {
            return Contains(x => x == item, toIncludeSubFolders);
        }
        
        /// <summary>
        /// Direct children are checked first. The recursive call uses the default
        /// toIncludeSubFolders true, so with the flag on, the search covers the whole subtree.
        /// </summary>
        public bool Contains(Func<ITreeItem, bool> predicate, bool toIncludeSubFolders = true)
        {
            return Children.Any(predicate) ||
                   toIncludeSubFolders && GetChildFolders().Any(x => x.Contains(predicate));
        }

        public ITreeItem GetTreeItem(Func<ITreeItem, bool> predicate)
        {
            return GetAllChildren().FirstOrDefault(predicate);
        }

        public IEnumerable<FolderTreeItem> GetChildFolders()
        {
            return Children.OfType<FolderTreeItem>();
        }
        
        public bool CanReceive(ITreeItem item)
        {
            if (item is FolderTreeItem)
            {
                // A folder cannot receive itself, a folder it already holds directly, one of its
                // own ancestors, or a folder whose name matches an existing subfolder
                // case-insensitively.
                if (item == this || Contains(item, false) || ((FolderTreeItem) item).Contains(this))
                    return false;

                // The target is rejected when any existing subfolder has the same name as the
                // incoming folder, ignoring case; "Data" clashes with "data". A non-folder item
                // only has to be absent from the direct children.
                return GetChildFolders().All(x => !string.Equals(x.FolderName, 
                                     ((FolderTreeItem) item).FolderName, StringComparison.OrdinalIgnoreCase));
            }

            return !Contains(item, false);
        }

        /// <summary>
        /// Removal from the old parent and append at the end of this folder are both recorded and
        /// grouped in one transaction. Unlike MoveItem, this path does not notify the observer.
        /// </summary>
        public void Receive(ITreeItem item)
        {
            using (new UndoTransaction(UndoRedoManager, "ReceiveItem"))
            {
                item.ParentFolder.RemoveItem(item, true);
                AddItem(item, true);
            }
        }

        /// <summary>
        /// Each item must pass the single-item check, and the set must also pass CanMoveItems,
        /// which adds the rule about folders and their descendants being in the same list.
        /// </summary>
        public bool CanReceive(List<ITreeItem> items)
        {
            return items.All(CanReceive)
                   && CanMoveItems(items);
        }

        public void Receive(List<ITreeItem> items)
        {
            using (new UndoTransaction(UndoRedoManager, "ReceiveTreeItems"))
            {
                items.ForEach(Receive);
            }
        }

        /// <summary>
        /// An empty list is refused. The list is also refused when any folder in it contains,
        /// anywhere in its subtree, another item yielded by items.NotEqual(folder). For example,
        /// dragging folder F together with a file inside F fails.
        /// </summary>
        public static bool CanMoveItems(List<ITreeItem> items)
        {
            if (items.Count == 0)
                return false;

            foreach (var folder in items.OfType<FolderTreeItem>())
                foreach (var item in items.NotEqual(folder))
                    if (folder.Contains(item, true))
                        return false;
            return true;
        }

        #endregion

        #region Methods

        public IEnumerable<ISearchableItem> GetSearchableItems()
        {
            return GetAllChildren().OfType<ISearchableItem>();
        }

        public IEnumerable<ISearchableFolder> GetChildSearhableFolders()
        {
            return Children.OfType<ISearchableFolder>();
        }

        public IEnumerable<ISearchableItem> GetChildSearchableItems()
        {
            return Children.OfType<ISearchableItem>();
        }

        /// <summary>
        /// A root folder has no siblings, so it never conflicts. Otherwise a name clashes when
        /// another child folder of the same parent matches it case-insensitively.
        /// </summary>
        private bool IsNameInvalid(string folderName)
        {
            if (ParentFolder == null)
                return false;

            return ParentFolder.GetChildFolders().Any(x => x != this &&
                                                           string.Equals(x.FolderName, folderName,
                                                               StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Implements IDataErrorInfo for binding validation. Only FolderName is checked; every
        /// other column, and a name with no clash, gives null, meaning valid.
        /// </summary>
        [CompareIgnore]
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    //We have only one error, and that is folder with given name already exists.
                    case nameof(FolderName):
                        if (IsNameInvalid(FolderName) && ParentFolder != null)
                            return Properties.Common.FolderWithSameNameExists;
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Object-level validation always reports an empty string.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The drag payload is gathered from the root rather than from this folder, so it holds the
        /// visible selection across the whole tree. If the root is collapsed the list is empty.
        /// </summary>
        public virtual object GetDragData()
        {
            return TreeHelper.GetRootFolder(this).GetAllVisibileSelection().ToList();
        }

        #endregion
        

        public override string ToString()
        {
            return GetFullPath();
        }

        /// <summary>
        /// Depth-first search using the GetFullPath format with exact, case-sensitive string
        /// equality. It returns the first match or null, and visits only this folder and folders
        /// below it.
        /// </summary>
        public FolderTreeItem FindFolder(string folderFullPath)
        {
            if (GetFullPath() == folderFullPath)
                return this;
            
            foreach (var x in GetChildFolders())
            {
                var found = x.FindFolder(folderFullPath);

                if (found != null)
                    return found;
            }
            
            return null;
        }

        /// <summary>
        /// Children are notified before this folder reports its own deletion to the observer. The
        /// loop runs over a ToList copy, so callbacks that change Children do not break the
        /// iteration.
        /// </summary>
        public void OnDeleted()
        {
            Children.ToList().ForEach(x => x.OnDeleted());
            Observer.OnFolderDeleted(this);
        }

        /// <summary>
        /// Builds a deep copy by recursively cloning each child into the new folder, with no undo
        /// entries recorded. Observer and UndoRedoManager are replaced by the supplied ones. A null
        /// parent throws, so a root cannot be cloned here.
        /// </summary>
        public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder
                               , ITreeObserver observer)
        {
            if (parentFolder == null)
                throw new ArgumentNullException(nameof(parentFolder));

            var clonedFolder = new FolderTreeItem(FolderName, parentFolder, undoRedoManager, observer);
            Children.ForEach(x => clonedFolder.AddItem(x.Clone(undoRedoManager, clonedFolder, observer), false));

            return clonedFolder;
        }

        #region Command Implementation

        /// <summary>
        /// Only switches on edit mode. While it stays on, a successful FolderName change also
        /// notifies the observer.
        /// </summary>
        private void RenameExecute()
        {
            IsInEditMode = true;
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Returns true for items that may not be pasted here: this folder itself, a direct child,
        /// a folder that contains this one, or a folder whose name clashes with a subfolder here.
        /// </summary>
        private bool IsParentToCheck(ITreeItem item)
        {
            if (item.ParentFolder == this || item == this || (item as FolderTreeItem)?.Contains(this) == true)
                return true;

            if (item is FolderTreeItem)
                return GetChildFolders().Any(x => string.Equals(x.FolderName,
                                     ((FolderTreeItem) item).FolderName, StringComparison.OrdinalIgnoreCase));

            return false;
        }

        #endregion
    }
}
