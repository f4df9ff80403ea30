using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// A stored entity shown in a folder tree. Its part of the path is the entity's file name, and
    /// deleting it from the tree deletes the entity.
    /// </summary>
    public class MultiEntityTreeItem<T> : ObservableObject, ITreeItem, IHasParent, ISearchableItem, IMultipleDragSource
        where T : MultiEntity
    {
        private string name;
        private bool isSelected;
        private bool hitsSearchCriteria = true;

        public MultiEntityTreeItem(T entity, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager, ITreeObserver observer)
        {
            Entity = entity;
            ParentFolder = parentFolder;
            name = entity.Name;
        }

        public T Entity { get; }

        public FolderTreeItem ParentFolder { get; set; }

        public object Parent => ParentFolder;

        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        [CompareIgnore]
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public string SearchText => Name;

        public bool HitsSearchCriteria
        {
            get => hitsSearchCriteria;
            set
            {
                hitsSearchCriteria = value;
                RaisePropertyChanged(nameof(HitsSearchCriteria));
            }
        }

        public void Select(bool toSelect = true)
        {
            IsSelected = toSelect;
        }

        public string GetPartialPath()
        {
            return Entity.GetFileName();
        }

        /// <summary>
        /// Like a folder, an item drags every visible selection of its tree.
        /// </summary>
        public object GetDragData()
        {
            return TreeHelper.GetRootFolder(this).GetAllVisibileSelection().ToList();
        }

        /// <summary>
        /// The dragged tree items together with this item's entity, so a drop target taking the
        /// entity type can receive it.
        /// </summary>
        public List<object> GetDragDatas()
        {
            return new List<object> { GetDragData(), Entity };
        }

        public void OnDeleted()
        {
            Workflow.Get<Repository<T>>().RemoveAndDeleteObject(Entity);
        }

        /// <summary>
        /// Clones the entity into the new folder's directory.
        /// </summary>
        public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
        {
            var clone = Workflow.Get<Factory<T>>().CloneObject(Entity.Name, Entity, false);
            clone.PathDirectory = parentFolder.GetAbsolutePath();
            clone.SaveEntity();

            return new MultiEntityTreeItem<T>(clone, parentFolder, undoRedoManager, observer);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
