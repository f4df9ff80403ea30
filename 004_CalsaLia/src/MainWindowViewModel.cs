namespace CalsaLia
{
	using System.IO;
	using System.Windows;
	using System.Windows.Input;

	using Common;

	using ZenreVex;
	using ZenreVex.Common;
	using ZenreVex.Config;
	using ZenreVex.Database;
	using ZenreVex.DataView;
	using ZenreVex.Import;
	using ZenreVex.MarkedHands;
	using ZenreVex.Model;
	using ZenreVex.NewsFeed;
	using ZenreVex.ParseAndProcess;
	using ZenreVex.PopupHudEditor;
	using ZenreVex.RangeResearch;
	using ZenreVex.Replayer;

	/// <summary>
	/// The main window: the import it shows and one command for each screen it opens. The screens
	/// open through the windows and services of their modules.
	/// </summary>
	public class MainWindowViewModel : ObservableObject
	{
		public MainWindowViewModel()
		{
			NewsFeed = new NewsFeedViewModel();
			Import = new ImportViewModel();
			VersionDialog = new VersionDialogViewModel
			{
				Version = VersionProvider.VersionString,
				NewestVersion = VersionProvider.NewestVersion,
				IsUpToDate = VersionProvider.IsUpToDate,
				IsRollbackPossible = File.Exists("installupdate.exe")
			};
			Subscription = new SubscriptionViewModel();
		}

		/// <summary>
		/// Loaded by the main window once it is shown.
		/// </summary>
		public NewsFeedViewModel NewsFeed { get; }

		/// <summary>
		/// The import that the main window's animated cards and the import screen show.
		/// </summary>
		public ImportViewModel Import { get; }

		/// <summary>
		/// The version, the newest one the server names, and the update and rollback that the
		/// main window's update part offers.
		/// </summary>
		public VersionDialogViewModel VersionDialog { get; }

		/// <summary>
		/// The trial or subscription state that the main window's subscription part shows.
		/// </summary>
		public SubscriptionViewModel Subscription { get; }

		public ICommand OpenImportCommand => new RelayCommand(() => ShowInWindow(new ImportView { DataContext = Import }, "Import"));

		public ICommand OpenReportsCommand => new RelayCommand(() => ReportsService.OpenReportsWindow());

		public ICommand OpenGraphsCommand => new RelayCommand(() => ReportsService.OpenGraphsWindow());

		public ICommand OpenSessionsCommand => new RelayCommand(() => ReportsService.OpenSessionsWindow());

		public ICommand OpenPlayersListCommand => new RelayCommand(() => ShowInWindow(new PlayersListView(), "Players"));

		public ICommand OpenRangeResearchCommand => new RelayCommand(() =>
			new RangeResearchWindowDark { DataContext = new RangeResearchWindowViewModel() }.Show());

		public ICommand OpenMarkedHandsCommand => new RelayCommand(MarkedHandsService.OpenMarkedHandsWindow);

		public ICommand OpenSettingsCommand => new RelayCommand(() =>
			OpenWindowHelper.OpenWindowOrActivate(() => WindowPositionHelper.SetOpenInCenterMouse(new ConfigWindow())));

		public ICommand OpenHudEditorCommand => new RelayCommand(() =>
			new EditorWindow { DataContext = new HudEditorViewModel() }.Show());

		public ICommand OpenPopupEditorCommand => new RelayCommand(() =>
			new EditorWindow { DataContext = new PopupEditorViewModel(null) }.Show());

		public ICommand OpenFilterEditorCommand => new RelayCommand(() =>
			Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditor(null));

		public ICommand OpenReplayerCommand => new RelayCommand(OpenReplayer);

		public ICommand OpenNewsFeedCommand => new RelayCommand(() => ShowInWindow(new NewsFeedView { DataContext = NewsFeed }, "News"));

		/// <summary>
		/// Asks for a hand history, as the replayer's own "set hand" does, and replays the hand.
		/// </summary>
		private static void OpenReplayer()
		{
			var handHistory = new DialogService().ShowDialog(new HandHistoryDialogViewModel(), new OkCancelDialogView { Content = new HandHistoryDialogView() });
			if (string.IsNullOrWhiteSpace(handHistory))
				return;

			var hand = Hand.FromHandHistory(handHistory);
			if (hand == null)
				return;

			ReplayerService.ShowReplayer(ReplayerViewProps.Create(new HandViewProps { Hand = hand, PlayerInFocus = hand.HeroPlayerByConfig?.Nickname }).Build());
		}

		private static void ShowInWindow(FrameworkElement content, string title)
		{
			new Window
			{
				Title = title,
				Content = content,
				Width = 800,
				Height = 600,
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			}.Show();
		}
	}
}
