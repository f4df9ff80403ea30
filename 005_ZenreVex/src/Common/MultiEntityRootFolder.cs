/*
 * Shows the stored entities of type T as a folder tree that mirrors the type's directory on disk.
 * The constructor builds the tree and subscribes to repository events, which keep the tree in step
 * with changes made elsewhere. Picking a tree item is translated into SelectedEntity, and
 * SelectedEntityChanged fires when it changes. CreateEntityExecute asks the factory for a new
 * entity and places it in a target folder. SaveIntoFiles rewrites the whole directory from the
 * tree's current layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public class MultiEntityRootFolder<T> : RootFolder where T : MultiEntity
	{
		[CompareIgnore]
		public ITreeObserver Observer { get; set; }

		public event Action<MultiEntityRootFolder<T>> Closed;
		public event Action<MultiEntityTreeItem<T>> EntityCreated;
		public event Action<MultiEntityTreeItem<T>> EntityCloned;
		public event Action<T> SelectedEntityChanged;

		public bool EditEntityInSeparateEditor;

		/// <summary>
		/// Static fields in a generic class are shared by all instances with the same T. These are
		/// true, or set, only while a create or delete selection is running.
		/// </summary>
		public static bool IsExecutingCreateEntity;
		public static string CreatingEntityTargetFolderPath;
		public static bool IsDeleteSelectionExecuting;


		[CompareIgnore]
		public T SelectedEntity
		{
			get => selectedEntity;
			set
			{
				// The event fires only when the value differs, so assigning the same entity again
				// is silent.
				var isChanged = selectedEntity != value;

				selectedEntity = value;
				if ( isChanged ) SelectedEntityChanged?.Invoke( value );
			}
		}


		public RelayCommand<FolderTreeItem> CreateEntityCommand { get; set; }


		private readonly HashSet<int> isEditDialogOpened = new HashSet<int>();
		private T selectedEntity;


		/// <summary>
		/// Builds the tree from the type's directory: a folder for each subdirectory and an item
		/// for each stored entity not hidden in the editor, placed by its PathDirectory. Moves and
		/// folder changes are mirrored on disk, and entities created, cloned, saved or deleted
		/// elsewhere show up in the tree.
		/// </summary>
		public MultiEntityRootFolder( string name, UndoRedoManager undoRedoManager )
			: this( name, undoRedoManager, new TreesFilesSyncManager<T> { RootDirectory = PathsProvider.GetAbsoluteDir<T>() } )
		{
		}


		private MultiEntityRootFolder( string name, UndoRedoManager undoRedoManager, ITreeObserver observer )
			: base( name, PathsProvider.GetAbsoluteDir<T>(), undoRedoManager, observer )
		{
			Observer = observer;

			// GetDirectories in AddSubfolders needs the directory to exist.
			DirectoryHelper.CreateIfNotExists( GetFullPath() );
			// Folders are built before entities so that AddEntity can find each entity's folder by
			// its PathDirectory.
			AddSubfolders( this );

			foreach ( var entity in Workflow.Get<Repository<T>>().ListObjects.Where( x => !x.IsHiddenInEditor ) )
			{
				AddEntity( entity );
			}

			SubscribeCommands();
			SelectedItemChanged += OnSelectedItemChanged;

			// AddEntity returns the existing item for a known Id, so a repeated event adds no
			// duplicate.
			Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe( x => AddEntity( x ) );
			Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Subscribe( x => OnMultiEntityItemCloned( AddEntity( x.Clon ) ) );
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Subscribe( OnEntityRenamed );
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Subscribe( OnEntityDeleted );
		}


		private void AddSubfolders( FolderTreeItem folder )
		{
			// Sorting by path keeps sibling folders in a stable order, and the recursion builds
			// the tree depth-first.
			foreach ( var directory in Directory.GetDirectories( folder.GetFullPath() ).OrderBy( x => x ) )
			{
				var subfolder = new FolderTreeItem( Path.GetFileName( directory ), folder, UndoRedoManager, base.Observer );
				folder.AddItem( subfolder, false );
				AddSubfolders( subfolder );
			}
		}


		/// <summary>
		/// Adds an item for the entity to the folder of its PathDirectory (the root when no folder
		/// matches); an entity already in the tree keeps its item.
		/// </summary>
		private MultiEntityTreeItem<T> AddEntity( T entity )
		{
			var treeItem = GetTreeItem( entity );
			if ( treeItem != null )
			{
				return treeItem;
			}

			// A null PathDirectory also puts the item at the root.
			var folder = ( entity.PathDirectory == null ? null : FindFolder( entity.PathDirectory ) ) ?? this;
			treeItem = new MultiEntityTreeItem<T>( entity, folder, UndoRedoManager, base.Observer );
			folder.AddItem( treeItem, false );
			return treeItem;
		}


		private void OnEntityDeleted( T entity )
		{
			var treeItem = GetTreeItem( entity );
			// A deleted entity that has no item in the tree is ignored.
			treeItem?.ParentFolder.RemoveItem( treeItem, false );
		}


		private void SubscribeCommands()
		{
			CreateEntityCommand = new RelayCommand<FolderTreeItem>( CreateEntityExecute );
		}


		private void CreateEntityExecute( FolderTreeItem targetFolder )
		{
			IsExecutingCreateEntity = true;
			ClearSelection();

			// The target falls back from the argument to the selected folder and then to the root.
			// Its path is published before the factory runs.
			targetFolder = targetFolder ?? SelectedFolder ?? this;
			CreatingEntityTargetFolderPath = targetFolder.GetFullPath();

			var entity = Workflow.Get<Factory<T>>().CreateObject( MultiEntityHelper.CreateNewUniqueName<T>() );

			// A null factory result aborts the creation and resets the flag.
			if ( entity == null )
			{
				IsExecutingCreateEntity = false;
				return;
			}

			// The item is looked up here, not added, so the entity must already be in the tree
			// when CreateObject returns.
			var treeItem = GetTreeItem( entity );
			Select( treeItem );

			// An item created for the root is left where it was placed; any other target folder
			// gets the item moved into it.
			if ( targetFolder != this )
			{
				targetFolder.MoveItem( treeItem, true );
			}

			SelectedItem = treeItem;

			if ( EditEntityInSeparateEditor )
			{
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor( entity );
			}

			EntityCreated?.Invoke( treeItem );

			IsExecutingCreateEntity = false;
		}


		public override void DeleteSelectionExecute()
		{
			// This is true only while the base deletion runs.
			IsDeleteSelectionExecuting = true;

			base.DeleteSelectionExecute();

			IsDeleteSelectionExecuting = false;
		}


		public void SaveIntoFiles()
		{
			// The directory is deleted and recreated from scratch, so files or folders missing
			// from the tree are dropped. Folders are created first, empty ones included, and then
			// each entity is saved. For example, an item under folder A gets PathDirectory set to
			// A's absolute path before SaveEntity.
			DirectoryHelper.DeleteIfExists( GetAbsolutePath() );
			Directory.CreateDirectory( GetAbsolutePath() );

			foreach ( var item in GetAllChildren().OfType<FolderTreeItem>() )
			{
				Directory.CreateDirectory( item.GetAbsolutePath() );
			}

			foreach ( var item in GetAllChildren().OfType<MultiEntityTreeItem<T>>() )
			{
				item.Entity.PathDirectory = item.ParentFolder.GetAbsolutePath();
				item.Entity.SaveEntity();
			}
		}


		public void OnMultiEntityItemCloned( MultiEntityTreeItem<T> clonItem )
		{
			EntityCloned?.Invoke( clonItem );
		}


		public MultiEntityTreeItem<T> GetTreeItem( T entity )
		{
			// A linear search over all descendants that matches on Id and takes the first hit.
			return GetAllChildren().OfType<MultiEntityTreeItem<T>>().FirstOrDefault( x => x.Entity.Id == entity.Id );
		}


		public override void OnParentWindowClosing()
		{
			Closed?.Invoke( this );
		}


		private void OnSelectedItemChanged( object item )
		{
			// Null clears SelectedEntity. Selecting a folder leaves the current entity unchanged.
			if ( item == null || item is MultiEntityTreeItem<T> )
			{
				SelectedEntity = item.Cast<MultiEntityTreeItem<T>>()?.Entity;
			}
		}


		private void OnEntityRenamed( T entity )
		{
			// On save, the item's displayed name is synced to the entity's name; entities without
			// an item are ignored.
			var treeItem = GetTreeItem( entity );
			if ( treeItem != null )
			{
				treeItem.Name = entity.Name;
			}
		}
	}
}
