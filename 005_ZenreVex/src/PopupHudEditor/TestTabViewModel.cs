/*
 * Holds one tab's name and a flag that switches its header into edit mode. ToString returns the
 * name, so text displays of the object show it.
 */
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor {
	public class TestTabViewModel : ObservableObject {
		private string tabName;
		private bool isHeaderInEditMode;

		private ICommand renameCommand;

		public string TabName {
			get => tabName;
			set {
				tabName = value;
				RaisePropertyChanged();
			}
		}

		public bool IsHeaderInEditMode {
			get => isHeaderInEditMode;
			set {
				isHeaderInEditMode = value;
				RaisePropertyChanged();
			}
		}

		public ICommand RenameCommand {
			get => renameCommand;
			set => renameCommand = value;
		}

		/// <summary>
		/// Switches tab header to edit mode where user can change tab name.
		/// </summary>
		private void enableRenaming() {
			// Nothing here sets the flag back to false.
			IsHeaderInEditMode = true;
		}

		/// <inheritdoc />
		public override string ToString() {
			// Returns null while no name has been assigned.
			return TabName;
		}
	}
}
