/*
 * Bindable wrapper around one FolderModel path. The change command lets the user pick a directory,
 * starting from the current path, and the result is written back to the model by GetModel.
 */
using System.Windows.Input;
using Common;

namespace ZenreVex.Config
{
	public class FolderViewModel : ViewModelBase<FolderModel>
	{
		private string _path;

		public string Path
		{
			get
			{
				return this._path;
			}
			set
			{
				this._path = value;
				base.RaisePropertyChanged("Path");
			}
		}

		public ICommand ChangeCommand
		{
			get
			{
				return new RelayCommand(delegate()
				{
					string path = Workflow.Get<IFileDialogs>().ChooseDirectory(this.Path);
					// A null result means no directory was chosen, so the current path stays.
					if (path == null)
					{
						return;
					}
					this.Path = path;
				});
			}
		}

		public FolderViewModel(FolderModel model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		public override void SetModel(FolderModel model)
		{
			this.Path = model.Path;
		}

		public override FolderModel GetModel(FolderModel model)
		{
			model.Path = this.Path;
			return model;
		}
	}
}
