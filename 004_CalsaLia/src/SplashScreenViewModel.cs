/*
 * Splash-screen state driven by load-status and connection callbacks. Status shows load progress
 * and is swapped for a connecting message while the connection is down. IsVisible hides the splash
 * while the startup dialog is open. Afterwards it shows the splash again only if the dialog
 * reports success.
 */
namespace CalsaLia
{
	using ClientServerCommon;

	using Common;

	using ZenreVex;

	public class SplashScreenViewModel : ObservableObject, ILoadStatusObserver, IConnectionObserver
	{
		private bool _isVisible;
		private string _status;

		private string _lastStatus;

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				_isVisible = value;
				RaisePropertyChanged(nameof(IsVisible));
			}
		}

		public string Status
		{
			get
			{
				return _status;
			}

			set
			{
				_status = value;
				RaisePropertyChanged(nameof(Status));
			}
		}

		public void OnConnectionLost()
		{
			// Saves the status in effect at the moment of loss, so that OnReconnected can put it
			// back.
			_lastStatus = Status;
			Status = "Connecting to server...";
		}

		public void OnReconnected()
		{
			Status = _lastStatus;
		}

		public void OnStatusChanged(string newStatus)
		{
			Status = newStatus;
		}

		public void OnStartupDialogOpened()
		{
			IsVisible = false;
		}

		public void OnStartupDialogClosed(bool success)
		{
			IsVisible = success;
		}
	}
}
