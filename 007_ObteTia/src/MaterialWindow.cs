/*
 * Turns a WPF window into one whose own template draws the title bar, the resize borders and a
 * navigation drawer, while the window manager still moves, resizes and maximizes it.
 * OnApplyTemplate looks up the template parts by their PART_ names, wires the title-bar buttons,
 * the drag area and the named resize rectangles, and adds WindowProc as a hook on the native
 * window. A resize rectangle press goes through ResizeWindow, which uses the HwndSource captured
 * in OnWindowSourceInitialized to hand the drag to the system. The hook answers WM_GETMINMAXINFO
 * so that a maximized window covers the monitor work area enlarged by ShadowMargin on every side.
 */
using ObteTia.Controls;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'Type_or_Member'

namespace ObteTia
{
    public class MaterialWindow : Window
    {
        public static double ShadowMarginShift = 10f;
        /// <summary>
        /// Default for TitleMinHeight, used in its dependency property metadata below.
        /// </summary>
        public const double TitleMinHeightDefault = 30f;

        #region Property definitions

        /// <summary>
        /// When null, the close button falls back to Close(). When set, the action runs instead,
        /// and the window stays open unless the action closes it.
        /// </summary>
        public static readonly DependencyProperty OnCloseButtonClickProperty
            = DependencyProperty.Register("OnCloseButtonClick", typeof(Action), typeof(MaterialWindow), new PropertyMetadata(null));

        /// <summary>
        /// Read only once, in OnApplyTemplate, so changing it later neither attaches nor removes
        /// the drag handler.
        /// </summary>
        public static readonly DependencyProperty CanMoveProperty
            = DependencyProperty.Register("CanMove", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        /// <summary>
        /// Like CanMove, checked only when the template is applied, to decide whether the resize
        /// rectangles get their mouse handlers.
        /// </summary>
        public static readonly DependencyProperty CanResizeProperty
            = DependencyProperty.Register("CanResize", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMaximizeAllowedProperty
            = DependencyProperty.Register("IsMaximizeAllowed", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMinimizeAllowedProperty
            = DependencyProperty.Register("IsMinimizeAllowed", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty TitleBackgroundBrushProperty
            = DependencyProperty.Register("TitleBackgroundBrush", typeof(Brush), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty
            = DependencyProperty.Register("TitleHoveredElementsBackgroundBrush", typeof(Brush), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleMinHeightProperty
            = DependencyProperty.Register("TitleMinHeight", typeof(double), typeof(MaterialWindow), new PropertyMetadata(TitleMinHeightDefault));

        public static readonly DependencyProperty HeaderProperty
            = DependencyProperty.Register("Header", typeof(object), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleContentProperty
            = DependencyProperty.Register("TitleContent", typeof(FrameworkElement), typeof(MaterialWindow), new PropertyMetadata(null));

        /// <summary>
        /// Default 9, 12, 12, 18. WmGetMinMaxInfo truncates each side to int and pushes the
        /// maximized window out by these amounts.
        /// </summary>
        public static readonly DependencyProperty ShadowMarginProperty
            = DependencyProperty.Register("ShadowMargin", typeof(Thickness), typeof(MaterialWindow), new PropertyMetadata(new Thickness(9, 12, 12, 18)));

        public static readonly DependencyProperty NavigationMenuContentProperty
            = DependencyProperty.Register("NavigationMenuContent", typeof(FrameworkElement), typeof(MaterialWindow), new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// Filled in OnApplyTemplate. Window_PreviewMouseDown reads both this and the toggle button
        /// without a null check, so both parts must exist in the template.
        /// </summary>
        private Drawer NavigationDrawer;
        private ToggleButton _NavigationToggleButton;
        /// <summary>
        /// Set once the native window exists. ResizeWindow reads its Handle, so resizing relies on
        /// SourceInitialized having run.
        /// </summary>
        private HwndSource _HwndSource;

        #region Property structures

        public Action OnCloseButtonClick
        {
            get { return (Action)GetValue(OnCloseButtonClickProperty); }
            set { SetValue(OnCloseButtonClickProperty, value); }
        }

        public bool CanMove
        {
            get { return (bool)GetValue(CanMoveProperty); }
            set { SetValue(CanMoveProperty, value); }
        }

        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }

        public bool IsMaximizeAllowed
        {
            get { return (bool)GetValue(IsMaximizeAllowedProperty); }
            set { SetValue(IsMaximizeAllowedProperty, value); }
        }

        public bool IsMinimizeAllowed
        {
            get { return (bool)GetValue(IsMinimizeAllowedProperty); }
            set { SetValue(IsMinimizeAllowedProperty, value); }
        }

        public Brush TitleBackgroundBrush
        {
            get { return (Brush)GetValue(TitleBackgroundBrushProperty); }
            set { SetValue(TitleBackgroundBrushProperty, value); }
        }

        public Brush TitleHoveredElementsBackgroundBrush
        {
            get { return (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty); }
            set { SetValue(TitleHoveredElementsBackgroundBrushProperty, value); }
        }

        public double TitleMinHeight
        {
            get { return (double)GetValue(TitleMinHeightProperty); }
            set { SetValue(TitleMinHeightProperty, value); }
        }

        public object Header
        {
            get { return (object)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public FrameworkElement TitleContent
        {
            get { return (FrameworkElement)GetValue(TitleContentProperty); }
            set { SetValue(TitleContentProperty, value); }
        }

        public Thickness ShadowMargin
        {
            get { return (Thickness)GetValue(ShadowMarginProperty); }
            set { SetValue(ShadowMarginProperty, value); }
        }

        public FrameworkElement NavigationMenuContent
        {
            get { return (FrameworkElement)GetValue(NavigationMenuContentProperty); }
            set { SetValue(NavigationMenuContentProperty, value); }
        }

        /// <summary>
        /// Each of these properties calls GetTemplateChild on every access rather than caching. A
        /// missing part yields null, and the direct casts throw InvalidCastException if a part has
        /// another type, while ResizeGrid uses as and yields null instead.
        /// </summary>
        private Button CloseButton => (Button)GetTemplateChild("PART_CloseButton");
        private Button MinimizeButton => (Button)GetTemplateChild("PART_MinimizeButton");
        private Button MaximizeButton => (Button)GetTemplateChild("PART_MaximizeButton");
        private FrameworkElement DraggingArea => (FrameworkElement)GetTemplateChild("PART_DraggingArea");
        private Grid ResizeGrid => GetTemplateChild("PART_ResizeGrid") as Grid;

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes before base.OnInitialized, so the handler is in place before the native
        /// source is created.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            SourceInitialized += OnWindowSourceInitialized;
            base.OnInitialized(e);
        }

        private void OnWindowSourceInitialized(object sender, EventArgs e)
        {
            // Keeps the window's presentation source as an HwndSource, whose Handle later receives
            // the resize message.
            _HwndSource = (HwndSource)PresentationSource.FromVisual(this);
        }

        #region Обработчики событий для кнопок заголовка и меню навигации
        // Обработчики событий для кнопок заголовка и меню навигации

        /// <summary>
        /// Событие при нажатии на кнопку закрытия. Обычно закрывает окно.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            // A custom action takes precedence over closing.
            if (OnCloseButtonClick != null)
            {
                OnCloseButtonClick();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Событие при нажатии на кнопку разворачивания окна на всё доступное ему пространство.
        /// <para/>WindowState.Normal - восстановленное состояние. (произвольный размер)
        /// <para/>WindowState.Maximized - развёрнутое состояние. (На всё доступное пространство)
        /// </summary>
        private void OnMaximizeButtonClicked(object sender, RoutedEventArgs e)
        {
            // Any state other than Maximized, including Minimized, is switched to Maximized.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Событие при нажатии на кнопку сворачивания окна. 
        /// <para/>WindowState.Minimized - состояние свёрнутого окна.
        /// </summary>
        private void OnMinimizeButtonClicked(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        #endregion

        public override void OnApplyTemplate()
        {
            // Null if the template has no such part. If the part exists with another type, the
            // cast throws.
            NavigationDrawer = (Drawer)GetTemplateChild("PART_NavigationDrawer");

            // Код кнопки навигации.
            _NavigationToggleButton = (ToggleButton)GetTemplateChild("PART_NavigationToggleButton");

            // Указываем размер минимального окна.
            // Хук для правильной настройки WindowStyle="None".
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WindowProc);

            // Runs after the hook is added and before the buttons are wired, so the PART_ lookups
            // below see the applied template.
            base.OnApplyTemplate();

            // Кнопка закрытия.
            if (CloseButton != null)
            {
                CloseButton.Click += OnCloseButtonClicked;
            }

            // Кнопка максимизации.
            if (MaximizeButton != null)
            {
                MaximizeButton.Click += OnMaximizeButtonClicked;
            }

            // Кнопка минимизации.
            if (MinimizeButton != null)
            {
                MinimizeButton.Click += OnMinimizeButtonClicked;
            }

            // Событие перетаскивания окна.
            if (DraggingArea != null && CanMove)
            {
                // Uses the preview (tunnelling) event, so the drag starts even if a child of the
                // drag area would handle the press itself.
                DraggingArea.PreviewMouseLeftButtonDown += Title_MouseDown;
            }

            // События прямоугольников изменения размера окна.
            if (ResizeGrid != null && CanResize)
            {
                // Only Rectangle children are hooked. Each rectangle's Name picks the edge in the
                // two handlers, so names outside the eight listed there do nothing.
                foreach (var rectangle in ResizeGrid.Children)
                {
                    if (rectangle is Rectangle resizeRectangle)
                    {
                        resizeRectangle.PreviewMouseDown += ResizeRectangle_PreviewMouseDown;
                        resizeRectangle.MouseMove += ResizeRectangle_MouseMove;
                    }
                }
            }
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the open drawer on any press outside the toggle button. A press on the toggle
            // is left alone, so its own toggle is not undone by this close.
            if (NavigationDrawer.IsOpened)
            {
                // The point is taken relative to the toggle button. HitTest returns null when the
                // pointer is not over it.
                if (VisualTreeHelper.HitTest(_NavigationToggleButton, Mouse.GetPosition(_NavigationToggleButton)) == null)
                {
                    NavigationDrawer.IsOpened = false;
                }
            }
        }

        /// <summary>
        /// Изменяет вид курсора, если он не нажат.
        /// </summary>
        protected void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Resets the cursor that ResizeRectangle_MouseMove set, but only while the left button
            // is up, so the resize cursor stays during a drag.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                Cursor = Cursors.Arrow;
        }

        protected void ResizeRectangle_MouseMove(object sender, MouseEventArgs e)
        {
            // Matches on the rectangle's Name. Opposite corners share a diagonal cursor: topLeft
            // and bottomRight get SizeNWSE, topRight and bottomLeft get SizeNESW. Any other name
            // leaves the cursor unchanged.
            switch ((sender as Rectangle).Name)
            {
                case "top":
                    Cursor = Cursors.SizeNS;
                    break;
                case "left":
                    Cursor = Cursors.SizeWE;
                    break;
                case "right":
                    Cursor = Cursors.SizeWE;
                    break;
                case "bottom":
                    Cursor = Cursors.SizeNS;
                    break;
                case "topLeft":
                    Cursor = Cursors.SizeNWSE;
                    break;
                case "topRight":
                    Cursor = Cursors.SizeNESW;
                    break;
                case "bottomLeft":
                    Cursor = Cursors.SizeNESW;
                    break;
                case "bottomRight":
                    Cursor = Cursors.SizeNWSE;
                    break;
            }
        }

        protected void ResizeRectangle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the same cursor as on hover, then passes the edge to ResizeWindow. The cast
            // assumes the sender is a Rectangle, which holds because only Rectangles are
            // subscribed in OnApplyTemplate.
            switch ((sender as Rectangle).Name)
            {
                case "top":
                    Cursor = Cursors.SizeNS;
                    ResizeWindow(ResizeEdge.Top);
                    break;
                case "left":
                    Cursor = Cursors.SizeWE;
                    ResizeWindow(ResizeEdge.Left);
                    break;
                case "right":
                    Cursor = Cursors.SizeWE;
                    ResizeWindow(ResizeEdge.Right);
                    break;
                case "bottom":
                    Cursor = Cursors.SizeNS;
                    ResizeWindow(ResizeEdge.Bottom);
                    break;
                case "topLeft":
                    Cursor = Cursors.SizeNWSE;
                    ResizeWindow(ResizeEdge.TopLeft);
                    break;
                case "topRight":
                    Cursor = Cursors.SizeNESW;
                    ResizeWindow(ResizeEdge.TopRight);
                    break;
                case "bottomLeft":
                    Cursor = Cursors.SizeNESW;
                    ResizeWindow(ResizeEdge.BottomLeft);
                    break;
                case "bottomRight":
                    Cursor = Cursors.SizeNWSE;
                    ResizeWindow(ResizeEdge.BottomRight);
                    break;
            }
        }

        // Функция, позволяющая изменять размер окна.
        private void ResizeWindow(ResizeEdge direction)
        {
            // Resizing is skipped while maximized. Minimized and normal windows still send the
            // message.
            if (WindowState != WindowState.Maximized)
            {
                // The edge is added to 61440 to form wParam. For example, ResizeEdge.Top = 3 gives
                // 61443 and BottomRight = 8 gives 61448, so the enum numbers must not be changed.
                _ = SendMessage(_HwndSource.Handle, 0x112, (IntPtr)(61440 + (int)direction), IntPtr.Zero);
            }
        }

        #region  SendHwnd

        /// <summary>
        /// The only message WindowProc reacts to.
        /// </summary>
        private const int WM_GETMINMAXINFO = 0x0024;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region WindowProc
        /// <summary>
        /// Marks only WM_GETMINMAXINFO as handled. For every other message handled stays false, so
        /// WPF processes it normally. The return value is zero in all cases.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            return IntPtr.Zero;
        }
        #endregion

        #region This shit
        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr handle, uint flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo lpmi);

        /// <summary>
        /// Flags for MonitorFromWindow. WmGetMinMaxInfo passes the nearest-monitor flag, so a
        /// window between screens uses the monitor it mostly overlaps.
        /// </summary>
        private const int MONITOR_DEFAULTTONULL = 0x00000000;
        private const int MONITOR_DEFAULTTOPRIMARY = 0x00000001;
        private const int MONITOR_DEFAULTTONEAREST = 0x00000002;

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Copies the structure behind lParam into a managed value. It is edited there and
            // written back at the end, so edits have no effect until StructureToPtr runs.
            NcCalcSizeParams mmi = (NcCalcSizeParams)Marshal.PtrToStructure(lParam, typeof(NcCalcSizeParams));

            var primaryScreen = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            // If no monitor handle comes back, the structure is written back unchanged.
            if (primaryScreen != IntPtr.Zero)
            {
                MonitorInfo monitorInfo = new MonitorInfo();
                // The size field must hold the structure's byte size before GetMonitorInfo is
                // called. Its result is ignored, so a failed call leaves both rectangles zero.
                monitorInfo.Size = Marshal.SizeOf(monitorInfo);
                _ = GetMonitorInfo(primaryScreen, ref monitorInfo);

                NativeRect rcWorkArea = monitorInfo.WorkRect;
                NativeRect rcMonitorArea = monitorInfo.MonitorRect;

                // Position is relative to the monitor's origin. With a 40-pixel taskbar on the
                // left, work Left 40 and monitor Left 0 give X = 40 - 9 = 31 for the default
                // margin. With no bar at the top, Y = 0 - 12 = -12.
                mmi.Position.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left) - (int)ShadowMargin.Left;
                mmi.Position.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top) - (int)ShadowMargin.Top;
                // The size is the work area plus the two opposite margins. A 1880 x 1040 work area
                // with the default margin gives 1880 + 12 + 9 = 1901 by 1040 + 18 + 12 = 1070, so
                // the shadow band falls outside the screen when maximized.
                mmi.Size.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left) + (int)ShadowMargin.Right + (int)ShadowMargin.Left;
                mmi.Size.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top) + (int)ShadowMargin.Bottom + (int)ShadowMargin.Top;
                // MinWidth and MinHeight are truncated to int and become the smallest size the
                // system allows during a drag resize.
                mmi.MinTrackSize.X = (int)MinWidth;
                mmi.MinTrackSize.Y = (int)MinHeight;
            }

            // fDeleteOld is true, but the structure holds only ints, so nothing is freed.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Two sequential 32-bit ints, marshalled as a point in the native structures below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WindowPoint
        {
            public int X;
            public int Y;

            public WindowPoint(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
        }

        /// <summary>
        /// Field order Left, Top, Right, Bottom must stay as is, because GetMonitorInfo fills the
        /// fields by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public NativeRect(int left, int top, int right, int bottom)
            {
                this.Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        /// <summary>
        /// Read from the lParam of WM_GETMINMAXINFO. Only Size, Position and MinTrackSize are
        /// changed, while Reserved and MaxTrackSize are copied back as received. Reordering fields
        /// would shift every value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NcCalcSizeParams
        {
            public WindowPoint Reserved;
            public WindowPoint Size;
            public WindowPoint Position;
            public WindowPoint MinTrackSize;
            public WindowPoint MaxTrackSize;
        };

        /// <summary>
        /// Laid out to match the buffer GetMonitorInfo fills: the byte size, then the full monitor
        /// rectangle, the work rectangle and a flags word.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MonitorInfo
        {
            public int Size;
            public NativeRect MonitorRect;
            public NativeRect WorkRect;
            public uint Flags;
        }

        /// <summary>
        /// Values 1 to 8 are added to 61440 in ResizeWindow, so each edge is identified by its
        /// number, not its name.
        /// </summary>
        private enum ResizeEdge
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8
        }

        #endregion

        private void Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double click on the drag area swaps Normal and Maximized before the drag is
            // attempted.
            if (e.ClickCount == 2)
                WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            // DragMove throws InvalidOperationException when the left button is not down, for
            // example if it was released before the handler runs. Every exception is caught and
            // ignored, so a quick click simply does not move the window.
            try
            {
                DragMove();
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }
}

#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'Type_or_Member'
