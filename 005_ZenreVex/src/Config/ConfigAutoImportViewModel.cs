/*
 * Edits the auto-import settings held in a ConfigAutoImport model: the watched folders, the
 * archive folder and its switch, and a second tracker database to import from. SetModel copies the
 * model into bindable properties and wraps each folder path string in a FolderModel and a folder
 * view model. GetModel writes the values back and unwraps the paths to plain strings. A change to
 * the side-tracker switch, database name or connection resets the model's side tracker service.
 * Import from the side tracker is switched off when no database name or connection is set.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;

namespace ZenreVex.Config
{
	public class ConfigAutoImportViewModel : ConfigViewModelBase<ConfigAutoImport>
	{
		private FoldersListViewModel _autoImportFolders;

		private FolderViewModel _archiveDirectory;

		private bool _enableArchive;

		private bool _enableImportFromSideTracker;

		private string _sideDatabaseName;

		/// <summary>
		/// Plain field with no change notification; SetModel and the dialog command assign it, and
		/// after SetModel it is never null.
		/// </summary>
		public ServerConnection SideServerConnection;

		public FoldersListViewModel AutoImportFolders
		{
			get
			{
				return this._autoImportFolders;
			}
			set
			{
				this._autoImportFolders = value;
				base.RaisePropertyChanged("AutoImportFolders");
			}
		}

		public FolderViewModel ArchiveDirectory
		{
			get
			{
				return this._archiveDirectory;
			}
			set
			{
				this._archiveDirectory = value;
				base.RaisePropertyChanged("ArchiveDirectory");
			}
		}

		public bool EnableArchive
		{
			get
			{
				return this._enableArchive;
			}
			set
			{
				this._enableArchive = value;
				base.RaisePropertyChanged("EnableArchive");
			}
		}

		public bool EnableImportFromSideTracker
		{
			get
			{
				return this._enableImportFromSideTracker;
			}
			set
			{
				this._enableImportFromSideTracker = value;
				base.RaisePropertyChanged("EnableImportFromSideTracker");
			}
		}

		public string SideDatabaseName
		{
			get
			{
				return this._sideDatabaseName;
			}
			set
			{
				this._sideDatabaseName = value;
				base.RaisePropertyChanged("SideDatabaseName");
			}
		}

		public ICommand ChangeSideDatabaseCommand
		{
			get
			{
				// A new command is built on every read of the property; its can-execute condition
				// is EnableImportFromSideTracker.
				return new RelayCommand(delegate()
				{
					// The dialog opens on the current connection and database name, and the three
					// database types are combined into one flag mask with bitwise OR.
					DatabaseDialogResult databaseDialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(this.SideServerConnection, DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4, this.SideDatabaseName, false, false, null);
					// A null result means the dialog was dismissed, so the name and connection
					// stay as they were.
					if (databaseDialogResult == null)
					{
						return;
					}
					this.SideDatabaseName = databaseDialogResult.DatabaseName;
					this.SideServerConnection = databaseDialogResult.ServerConnection;
				}, () => this.EnableImportFromSideTracker);
			}
		}

		public ConfigAutoImportViewModel(ConfigAutoImport model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		public override void SetModel(ConfigAutoImport model)
		{
			// Each path string becomes its own FolderModel, and the list gets an undo/redo manager
			// of its own.
			this.AutoImportFolders = new FoldersListViewModel(model.AutoImportFolders.Select((string x) => new FolderModel { Path = x }).ToList<FolderModel>(), new UndoRedoManager());
			this.ArchiveDirectory = new FolderViewModel(new FolderModel { Path = model.ArchiveDirectory }, true, null);
			this.EnableArchive = model.EnableArchive;
			this.EnableImportFromSideTracker = model.EnableImportFromSideTracker;
			this.SideDatabaseName = model.SideDatabaseName;
			// A missing connection is replaced with a new empty one, so the dialog and GetModel's
			// comparison always receive an object.
			this.SideServerConnection = (model.SideServerConnection ?? new ServerConnection());
		}

		public override ConfigAutoImport GetModel(ConfigAutoImport model)
		{
			model.AutoImportFolders = this.AutoImportFolders.GetModel().Select((FolderModel x) => x.Path).ToList<string>();
			model.ArchiveDirectory = this.ArchiveDirectory.GetModel().Path;
			model.EnableArchive = this.EnableArchive;
			// The comparison uses object.Equals, so a connection that compares equal counts as
			// unchanged; the service is reset only when at least one of the three values differs.
			if (model.EnableImportFromSideTracker != this.EnableImportFromSideTracker || model.SideDatabaseName != this.SideDatabaseName || !object.Equals(model.SideServerConnection, this.SideServerConnection))
			{
				model.EnableImportFromSideTracker = this.EnableImportFromSideTracker;
				model.SideDatabaseName = this.SideDatabaseName;
				model.SideServerConnection = this.SideServerConnection;
				model.ResetSideTrackerService();
			}
			// This runs after the copy, so a blank or whitespace name, or a null connection on the
			// model, turns import off even when the user enabled it.
			if (string.IsNullOrWhiteSpace(this.SideDatabaseName) || model.SideServerConnection == null)
			{
				model.EnableImportFromSideTracker = false;
			}
			return model;
		}
	}
}
