/*
 * Holds a list of tab view models, the selected tab and an orientation flag, each raising change
 * notification when set. The add handler appends a tab named "new tab" and selects it. The remove
 * handler drops a tab and then moves the selection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common;

namespace ZenreVex.PopupHudEditor {
	public class TestPopupViewModel : ObservableObject {
		private ObservableCollection<TestTabViewModel> tabs;
		private TestTabViewModel selectedTab;

		private bool isVerticalOrientation;
		private System.Windows.Input.ICommand addNewTabCommand;
		private RelayCommand<TestTabViewModel> removeTabCommand;

		public ObservableCollection<TestTabViewModel> Tabs {
			get => tabs;
			set {
				tabs = value;
				RaisePropertyChanged();
			}
		}

		public TestTabViewModel SelectedTab {
			get => selectedTab;
			set {
				selectedTab = value;
				RaisePropertyChanged();
			}
		}

		public bool IsVerticalOrientation {
			get => isVerticalOrientation;
			set {
				isVerticalOrientation = value;
				RaisePropertyChanged();
			}
		}

		public System.Windows.Input.ICommand AddNewTabCommand {
			get => addNewTabCommand;
			set => addNewTabCommand = value;
		}

		public RelayCommand<TestTabViewModel> RemoveTabCommand {
			get => removeTabCommand;
			set => removeTabCommand = value;
		}

		/// <summary>
		/// Creates new tab with default name.
		/// </summary>
		private void addNewTabHandler() {
			var newTab = new TestTabViewModel {
				TabName = "new tab"
			};

			Tabs.Add(newTab);

			// Selecting after adding means the new tab is shown immediately.
			SelectedTab = newTab;
		}

		/// <summary>
		/// Deletes specified tab from list of tabs.
		/// </summary>
		private void removeTabHandler(TestTabViewModel tabViewModel) {
			Tabs.Remove(tabViewModel);
			// Selection moves to the first remaining tab, or becomes null once the list is empty.
			// This also happens when the removed tab wasn't selected or wasn't in the list.
			SelectedTab = Tabs.FirstOrDefault();
		}
	}
}
