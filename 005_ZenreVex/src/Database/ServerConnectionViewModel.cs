/*
 * Holds editable copies of a ServerConnection's host, port, user and password for binding, copying
 * them in with SetModel and back out with GetModel. ConnectCommand can run only when host,
 * username and password are non-blank and the port is not zero. It runs TryConnect on a worker
 * task and keeps IsConnecting true while it waits. On success it raises Connected; an exception
 * from opening clears IsConnected and puts its message in ErrorMsg.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
	public class ServerConnectionViewModel : ViewModelBase<ServerConnection>
	{
		/// <summary>
		/// The empty delegate lets Connected() be invoked with no null check, even with no
		/// subscribers.
		/// </summary>
		public event Action Connected = delegate { };

		public ServerConnectionViewModel(ServerConnection model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		public override void SetModel(ServerConnection model)
		{
			Host = model.Host;
			Port = model.Port;
			Username = model.User;
			Password = model.Password;
		}
		public override ServerConnection GetModel(ServerConnection model)
		{
			model.Host = Host;
			model.Port = Port;
			model.User = Username;
			model.Password = Password;
			return model;
		}

		private bool isConnected;
		public bool IsConnected
		{
			get => isConnected;
			set
			{
				isConnected = value;
				RaisePropertyChanged();
			}
		}

		private string errorMsg;
		public string ErrorMsg
		{
			get => errorMsg;
			set
			{
				errorMsg = value;
				RaisePropertyChanged();
			}
		}

		private string host;
		public string Host
		{
			get => host;
			set
			{
				host = value;
				RaisePropertyChanged();
			}
		}

		private int port;
		public int Port
		{
			get => port;
			set
			{
				port = value;
				RaisePropertyChanged();
			}
		}

		private string username;
		public string Username
		{
			get => username;
			set
			{
				username = value;
				RaisePropertyChanged();
			}
		}

		private string password;
		public string Password
		{
			get => password;
			set
			{
				password = value;
				RaisePropertyChanged();
			}
		}

		private bool isConnecting;
		public bool IsConnecting
		{
			get => isConnecting;
			set
			{
				isConnecting = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Each read of this property builds a new RelayCommand.
		/// </summary>
		public ICommand ConnectCommand => new RelayCommand(async () =>
		{
			try
			{
				IsConnecting = true;

				// TryConnect either returns true or throws, so a failed open lands in the catch
				// block rather than giving false.
				IsConnected = await Task<bool>.Factory.StartNew(TryConnect);

				IsConnecting = false;
				// Clears the message left by an earlier failed attempt.
				ErrorMsg = null;

				if (IsConnected)
					Connected();
			}
			catch (Exception e)
			{
				IsConnected = false;
				IsConnecting = false;
				ErrorMsg = e.Message;
			}
		}, () => !String.IsNullOrWhiteSpace(Host) && Port != 0 && !String.IsNullOrWhiteSpace(Username) && !String.IsNullOrWhiteSpace(Password));

		public bool TryConnect()
		{
			// The connection is disposed at once; only whether Open throws matters.
			using (var _ = GetModel().Open()) { }

			return true;
		}
	}
}
