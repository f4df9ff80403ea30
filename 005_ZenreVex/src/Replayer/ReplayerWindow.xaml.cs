using System;
using System.Windows;
using System.Windows.Interop;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ObteTia;

#nullable enable

namespace ZenreVex.Replayer
{
	/// <summary>
	/// Логика взаимодействия для ReplayerWindow.xaml
	/// </summary>
	public partial class ReplayerWindow : MaterialWindow
	{
		private readonly bool _showHud;
		private ReplayerViewModel _vm;
		private bool _openNearMouse;

		public ReplayerHudController HudController;

		double _handAspectRatio;
		double _yOffset;
		double _xOffset;

		/// <summary>
		/// A window whose view model is given later as DataContext; openNearMouse centres it on
		/// the mouse once loaded.
		/// </summary>
		public ReplayerWindow(bool openNearMouse)
		{
			_openNearMouse = openNearMouse;
			InitializeComponent();

			DataContextChanged += (s, e) => _vm = e.NewValue as ReplayerViewModel;
		}

		/// <summary>
		/// A window on vm; showHud puts a HUD over the seats once the window is loaded.
		/// </summary>
		public ReplayerWindow(ReplayerViewModel vm, bool showHud, bool openNearMouse)
			: this(openNearMouse)
		{
			_showHud = showHud;
			DataContext = vm;
		}

		public static ReplayerWindow Create(ReplayerViewProps props, bool openNearMouse = true)
		{
			var vm = new ReplayerViewModel(props);
			return new ReplayerWindow(vm, props.Options.ShowHud, openNearMouse);
		}

		private void CloseReplayer()
		{
			_vm.OnReplayerClosed();
			HudController?.Dispose();
		}

		private void ReplayerWindow_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (_openNearMouse)
				this.MoveCenterToMouse();

			// Proportions are measured once after the first layout; resizing later relies on these
			// values staying fixed.
			_handAspectRatio = HandView.ActualWidth / HandView.ActualHeight;
			_yOffset = ActualHeight - HandView.ActualHeight;

			// Half the horizontal space not used by the hand view and the hand list, counted as
			// padding on each side.
			_xOffset = (ActualWidth - HandView.ActualWidth - HandList.ActualWidth) / 2;

			if (_showHud)
			{
				// The HUD needs the native window handle, which exists only once the window is
				// loaded, so it is created here and not in Create.
				this.HudController = new ReplayerHudController(new WindowInteropHelper(this).Handle, this._vm, null);
				HudController.OnHandStarted(_vm.CurrentHand.Hand, _vm.CurrentHand.NicknameOnPrefferedSeat);
			}
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			// Conserve aspect ratio, once the proportions have been measured on load.
			if (_handAspectRatio <= 0 || double.IsNaN(_handAspectRatio) || double.IsInfinity(_handAspectRatio))
				return;

			// The side the user changed stays, and the other follows it.
			if (sizeInfo.WidthChanged)
			{
				Height = _yOffset + (sizeInfo.NewSize.Width - 2 * _xOffset - HandList.ActualWidth) / _handAspectRatio;
			}
			else
			{
				Width = (sizeInfo.NewSize.Height - _yOffset) * _handAspectRatio + 2 * _xOffset + HandList.ActualWidth;
			}
		}

		private void ReplayerWindow_OnClosing(object? sender, EventArgs e)
		{
			// Also runs on Closed through CloseReplayer, so navigation is stopped twice.
			_vm?.OnReplayerClosed();
		}

		private void ReplayerWindow_OnClosed(object? sender, EventArgs e)
		{
			this.CloseReplayer();
		}
	}
}
