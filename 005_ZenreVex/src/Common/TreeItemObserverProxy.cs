/*
 * Keeps a folder tree and the file system in step. The proxy forwards each tree event to every
 * observer in its array, and the sync manager is one such observer. The sync manager moves,
 * creates, deletes and renames directories and files to match the tree. It also updates each
 * affected entity's PathDirectory to its new location.
 */
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public class TreeItemObserverProxy : ITreeObserver
	{
		#region Properties

		public ITreeObserver[] Observers { get; set; }

		#endregion

		#region Methods

		public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
		{
			// Observers must be assigned before any event arrives; the same applies to the three
			// methods below.
			Observers.ForEach(x => x.OnItemMoved(treeItem, origin, destination));
		}

		public void OnFolderDeleted(FolderTreeItem folder)
		{
			Observers.ForEach(x => x.OnFolderDeleted(folder));
		}

		public void OnFolderCreated(FolderTreeItem folder)
		{
			Observers.ForEach(x => x.OnFolderCreated(folder));
		}

		public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
		{
			Observers.ForEach(x => x.OnFolderRenamed(folder, previousFolderName));
		}

		#endregion
	}

	public class TreesFilesSyncManager<T> : ITreeObserver where T : MultiEntity
	{
		#region Fields

		public string RootDirectory;

		#endregion

		#region Methods

		public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
		{
			// A moved folder goes through OnFolderMoved. The cast below then yields null, so the
			// method returns there.
			if (treeItem as FolderTreeItem != null)
				OnFolderMoved(treeItem as FolderTreeItem, origin, destination);

			MultiEntityTreeItem<T> movedItem = treeItem as MultiEntityTreeItem<T>;

			if (movedItem == null)
				return;

			// PathDirectory is updated even when the file move below is skipped.
			movedItem.Entity.PathDirectory = TreeHelper.GetAbsolutePath(destination);

			// The item already sits under its destination, so the old path has to be rebuilt from
			// the origin folder and the file name.
			string originAbsolutePath  = TreeHelper.GetAbsolutePath(origin) + "\\" + movedItem.Entity.GetFileName();
			string destinationAbsolutePath = TreeHelper.GetAbsolutePath(movedItem);

            // If the source file is missing or the target already exists, nothing is moved, so an
            // existing file is never overwritten.
            if(File.Exists(originAbsolutePath) && !File.Exists(destinationAbsolutePath))
			    File.Move(originAbsolutePath, destinationAbsolutePath);
		}

		public void OnFolderMoved(FolderTreeItem folder, FolderTreeItem origin, FolderTreeItem destination)
		{
			Directory.Move(TreeHelper.GetAbsolutePath(origin) + "\\" + folder.FolderName, TreeHelper.GetAbsolutePath(folder));

			// Entities nested at any depth under the moved folder take their directories from
			// their parent folders' new paths.
			folder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => x.Entity.PathDirectory = TreeHelper.GetAbsolutePath(x.ParentFolder));
		}

		public void OnFolderDeleted(FolderTreeItem folder)
		{
			DirectoryHelper.DeleteIfExists(TreeHelper.GetAbsolutePath(folder));
		}

		public void OnFolderCreated(FolderTreeItem folder)
		{
			DirectoryHelper.CreateIfNotExists(TreeHelper.GetAbsolutePath(folder));

		}

        public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
		{
			// With no parent folder, the null concatenates as an empty string, so the source path
			// becomes a backslash followed by the old name.
			var parentFolder = folder.ParentFolder != null ? TreeHelper.GetAbsolutePath(folder.ParentFolder) : null;

			Directory.Move(
				parentFolder + "\\" + previousFolderName,
				TreeHelper.GetAbsolutePath(folder));
		}

		private void MultiEntityRootFolder_OnCreatedEntity(T entity)
		{
			// This acts only while an entity is being created. The new file is moved from the
			// type's default directory into the chosen target folder. PathDirectory changes only
			// if that file exists.
			if(MultiEntityRootFolder<T>.IsExecutingCreateEntity)
			{
				DirectoryHelper.CreateIfNotExists(MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath);

				if (File.Exists(PathsProvider.GetAbsoluteDir<T>() + "\\" + entity.GetFileName()))
				{
					File.Move(
						PathsProvider.GetAbsoluteDir<T>() + "\\" + entity.GetFileName(),
						MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath + "\\" + entity.GetFileName());

					entity.PathDirectory = MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath;
				}
			}
		}

		#endregion
	}
}
