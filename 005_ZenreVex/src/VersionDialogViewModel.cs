/*
 * View model for the version dialog. It exposes the current and newest version, download state and
 * progress as change-notifying properties. Its commands open the release notes, roll back, or
 * download and install the newest version. Updating shares one progress observer between a new
 * ProgressViewModel and UpdateHelper.DownloadAndUpdate, which ends the program when it succeeds.
 */
using Common;
using Common.Helpers;

using Gurock.SmartInspect;

using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Config;

using System;
using System.Net.Sockets;
using System.Windows.Input;

namespace ZenreVex
{
	public partial class VersionDialogViewModel : ObservableObject
	{
		#region Fields

		/// <summary>
		/// This is a plain field, so changing it raises no PropertyChanged. The rollback command
		/// reads it only through CanRollbackExecute.
		/// </summary>
		public bool IsRollbackPossible;

		string version;
		bool isUpToDate;
		string newestVersion;
		ProgressViewModel downloadingProgress;
		bool isDownloading;

		#endregion

		#region Properties

		public string Version
		{
			get => version;
			set
			{
				version = value;
				RaisePropertyChanged(nameof(Version));
			}
		}

		public bool IsUpToDate
		{
			get => isUpToDate;
			set
			{
				isUpToDate = value;
				RaisePropertyChanged(nameof(IsUpToDate));
			}
		}

		public string NewestVersion
		{
			get => newestVersion;
			set
			{
				newestVersion = value;
				RaisePropertyChanged(nameof(NewestVersion));
			}
		}

		public ProgressViewModel DownloadingProgress
		{
			get => downloadingProgress;
			set
			{
				downloadingProgress = value;
				RaisePropertyChanged(nameof(DownloadingProgress));
			}
		}

		public bool IsDownloading
		{
			get => isDownloading;
			set
			{
				isDownloading = value;
				RaisePropertyChanged(nameof(IsDownloading));
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Each of these getters builds a new RelayCommand on every read.
		/// </summary>
		public ICommand UpdateDetailsCommand => new RelayCommand(delegate
		{
			// Russian opens the Russian page, and every other language opens the English one.
			UrlHelper.OpenUrl(ConfigLanguage.I.Language == Languages.Русский
				? ExternalUrlProvider.WhatsNewUrlRu : ExternalUrlProvider.WhatsNewUrlEn);
		});

		public ICommand RollbackCommand => new RelayCommand(RollbackExecute, CanRollbackExecute);

		public ICommand UpdateToNewestVersionCommand => new RelayCommand(UpdateToNewestVersionExeute, CanUpdateToNewestVersionExecute);

		#endregion

		#region Methods

		/// <summary>
		/// This is async void, so callers cannot await it and nothing above it sees an exception.
		/// </summary>
		public async void UpdateToNewestVersionExeute()
		{
			var observer = new DownloadProgressObserver();

			DownloadingProgress = new ProgressViewModel(observer);

			IsDownloading = true;

			await UpdateHelper.DownloadAndUpdate(observer);

			// DownloadAndUpdate catches its own exceptions, so this line also runs after a failed
			// download, which lets the update command be used again.
			IsDownloading = false;
		}

		/// <summary>
		/// Hands over to the installer as an update does (UpdateHelper.DownloadAndUpdate), with a
		/// request file asking it to go back to the previous version, and ends the program.
		/// </summary>
		void RollbackExecute()
		{
			FileHelper.CreateIfNotExists("rollbackrequested");

			System.Diagnostics.Process.Start("installupdate.exe");

			ApplicationHelper.ShutDown();
		}

		bool CanRollbackExecute()
		{
			return IsRollbackPossible;
		}

		bool CanUpdateToNewestVersionExecute()
		{
			// The command is refused during a download and when the running version already
			// matches the newest.
			return !IsDownloading && !IsUpToDate;
		}

		#endregion
	}
}
