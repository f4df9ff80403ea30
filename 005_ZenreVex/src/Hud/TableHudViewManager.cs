using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Entities;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Shows the HUD of one table: a transparent window owned by the table window, laid over the
    /// table's HUD area, holding the view built from the HudViewLogical. A timer keeps the window
    /// on the table when the table moves or is resized, hides it while the table is minimised,
    /// applies the changes of the logical tree, and reports the table closed when its window is
    /// gone. All members run on the UI thread.
    /// </summary>
    public class TableHudViewManager : IDisposable
    {
        private const int TrackingIntervalMs = 200;

        private Window _window;
        private HudViewLogical _hudViewLogical;
        private TableHudManager _tableHudManager;
        private IntPtr _tableHwnd;
        private Func<bool> _shouldUpdateHud;
        private DispatcherTimer _timer;
        private Rect? _lastTableArea;
        private SessionAdvanced _log;
        private bool _isDisposed;

        public void Create(HudViewLogical hudViewLogical, HudData hudData, SessionAdvanced log)
        {
            _log = log;
            _tableHudManager = hudData.TableHudManager;
            _tableHwnd = hudData.TableHwnd;
            _hudViewLogical = hudViewLogical;

            _window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ShowInTaskbar = false,
                ShowActivated = false,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.Manual,
                SnapsToDevicePixels = true,
                Title = "HUD " + hudData.TableName
            };
            // Owned by the table, the HUD stays above it and is minimised and closed with it.
            new WindowInteropHelper(_window).Owner = _tableHwnd;

            SetContent(hudViewLogical);
            PlaceOnTable(force: true);
            _window.Show();

            _timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(TrackingIntervalMs) };
            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        /// <summary>
        /// A new hand (or profile) comes with a new logical tree, which replaces the view.
        /// </summary>
        public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> shouldUpdateHud)
        {
            if (_isDisposed || _window == null)
                return;

            _hudViewLogical = hudViewLogical;
            _shouldUpdateHud = shouldUpdateHud;
            SetContent(hudViewLogical);
            PlaceOnTable(force: true);
        }

        /// <summary>
        /// The logical tree changed in place: its changes are applied to the view.
        /// </summary>
        public void OnHandUpdate(Func<bool> shouldUpdateHud)
        {
            if (_isDisposed || _window == null)
                return;

            _shouldUpdateHud = shouldUpdateHud;
            ApplyLogicalChanges();
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;

            _timer?.Stop();
            _window?.Close();
            _window = null;
        }

        private void SetContent(HudViewLogical hudViewLogical)
        {
            var area = GetHudTableArea();
            var root = ManualTreeHelper.BuildVisualTree(null, hudViewLogical, null);
            if (root != null && area != null)
            {
                root.Width = area.PrescaledArea.Width;
                root.Height = area.PrescaledArea.Height;
                root.LayoutTransform = new ScaleTransform(area.ScaleX, area.ScaleY);
                root.HorizontalAlignment = HorizontalAlignment.Left;
                root.VerticalAlignment = VerticalAlignment.Top;
            }

            _window.Content = root;
        }

        private void ApplyLogicalChanges()
        {
            try
            {
                ManualTreeHelper.UpdateVisualTree(_hudViewLogical);
            }
            catch (Exception e)
            {
                _log?.LogExceptionUnique("in TableHudViewManager.ApplyLogicalChanges", e);
            }
        }

        private HudTableArea GetHudTableArea()
        {
            var tableArea = _tableHudManager?.GetTableClientArea();
            return tableArea.HasValue ? HudScaleHelper.GetHudTableArea(tableArea.Value) : null;
        }

        /// <summary>
        /// Lays the window over the table's HUD area: the area is centred on the table and is
        /// PrescaledArea large after scaling.
        /// </summary>
        private void PlaceOnTable(bool force)
        {
            var tableArea = _tableHudManager?.GetTableClientArea();
            if (!tableArea.HasValue)
                return;
            if (!force && _lastTableArea == tableArea)
                return;

            var sizeChanged = _lastTableArea.HasValue && _lastTableArea.Value.Size != tableArea.Value.Size;
            _lastTableArea = tableArea;

            var area = HudScaleHelper.GetHudTableArea(tableArea.Value);
            var width = area.PrescaledArea.Width * area.ScaleX;
            var height = area.PrescaledArea.Height * area.ScaleY;
            var center = new Point(tableArea.Value.Left + tableArea.Value.Width / 2, tableArea.Value.Top + tableArea.Value.Height / 2);

            _window.Left = center.X - width / 2;
            _window.Top = center.Y - height / 2;
            _window.Width = width;
            _window.Height = height;

            if (sizeChanged && !force)
            {
                _hudViewLogical?.OnTableSizeChanged(area);
                if (_window.Content is FrameworkElement root)
                {
                    root.Width = area.PrescaledArea.Width;
                    root.Height = area.PrescaledArea.Height;
                    root.LayoutTransform = new ScaleTransform(area.ScaleX, area.ScaleY);
                }
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_isDisposed || _window == null)
                return;

            try
            {
                if (!WinApiHelper.IsWindow(_tableHwnd))
                {
                    _timer.Stop();
                    Workflow.Get<HudManager>()?.OnTableClosed(_tableHwnd);
                    return;
                }

                var isMinimized = IsIconic(_tableHwnd);
                _window.Visibility = isMinimized ? Visibility.Hidden : Visibility.Visible;
                if (isMinimized)
                    return;

                PlaceOnTable(force: false);

                if (_shouldUpdateHud != null && _shouldUpdateHud())
                    ApplyLogicalChanges();
            }
            catch (Exception exception)
            {
                _log?.LogExceptionUnique("in TableHudViewManager.OnTimerTick", exception);
            }
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsIconic(IntPtr hWnd);
    }
}
