using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.FilterEditor;
using ZenreVex.Hud;
using ZenreVex.Import;
using static ZenreVex.Loader;
using ZenreVex.NewsFeed;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
using ZenreVex.Properties;
using ZenreVex.Telemetry;
using ObteTia;
using Microsoft.Practices.Prism.Events;

namespace CalsaLia
{
    public partial class MainWindow : MaterialWindow
    {
        #region STATIC FIELD

        /// <summary>
        ///     Timer to periodically send a Telemetry.
        /// </summary>
        private readonly Timer _timerTelemetry;

        private bool _isReady;

        public const int WM_COPYDATA = 0x004A;

        private static IntPtr WM_USER_L2NHUDGAMESTATE = (IntPtr)257;

        private static IntPtr WhMsgDynamicHud = (IntPtr)257;

        private const int IPC_BUFFER_SIZE = 0x1000;

        private readonly byte[] _ipcBuffer;

        private IDynamicHandHelper _dynamicHandHelper;

        private IRegHelper _regHelper;
        private HudManager _hudManager;
        private static int _indexDynamicMessages = 1;

        /// <summary>
        ///     Index for party poker dynamic HHs.
        /// </summary>
        private static int _indexPartyHand = 1;

        private DateTime _lastTime;

        /// <summary>
        /// Dictionary of TableHwnd numbers and last message's time
        /// </summary>
        private readonly Dictionary<IntPtr, DateTime> _activityTableHwndDictionary;
        
        #endregion

        public MainWindow()
        {
            InitializeComponent();

            _ipcBuffer = new byte[IPC_BUFFER_SIZE];
            _activityTableHwndDictionary = new Dictionary<IntPtr, DateTime>();
            _dynamicHandHelper = new DynamicHandHelperPartyCaption();
            _regHelper = Workflow.Get<IRegHelper>();
            _hudManager = Workflow.Get<HudManager>();

            _timerTelemetry = new Timer(TimeSpan.FromMinutes(10).TotalMilliseconds);
            _timerTelemetry.Elapsed += (s, e) => Telemetric.Main.TrackMetric(TeleMetrics.UsedMemoryMb, GC.GetTotalMemory(false) / (1024 * 1024));
            _timerTelemetry.Start();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!ApplicationHelper.IsShuttingDown)
            {
                ApplicationHelper.ShutDown();

            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= Window_Loaded;

            #region TELEMETRY

            LoadingClock.Stop();

            await Task.Factory.StartNew(() =>
            {
                Telemetric.TrackEvent(TeleEvents.MainWindowLoaded, TeleMetrics.ApplicationLoadingTimeSec, LoadingClock.Elapsed.TotalSeconds);
#if !DEBUG
                Telemetric.Main.Flush();
#endif
                Workflow.EventAggregator.GetEvent<ApplicationLoaded>().Publish(null);
            });

            #endregion

            await ((MainWindowViewModel) DataContext).NewsFeed.LoadAsync();

            await Task.Delay(5000).ContinueWith(t => _isReady = true);

            LogSessions.Main.LogMessage("MAIN WINDOW LOADED");
        } 

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            (PresentationSource.FromVisual(this) as HwndSource).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool pHandled)
        {
            try
            {
                if (msg != WM_COPYDATA || !_isReady)
                    return IntPtr.Zero;

                var cds = (COPYDATASTRUCT) Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

                if (cds.dwData == new IntPtr(66))
                {
                    var str = Marshal.PtrToStringUni(cds.lpData, cds.cbData / 2);
                    OnPartyCaptionMsgReceived(str);
                }

                // do not log hand messages not to cause huge growth of log lines
                else if (cds.dwData == WhMsgDynamicHud)
                {
                    try
                    {
                        Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                        var hand = Encoding.Unicode.GetString(_ipcBuffer, 0, cds.cbData);
                        OnMsgReceived(hand, SideSoftware.Pt);
                        pHandled = true;
                    }
                    catch (Exception exception)
                    {
                        LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", exception);
                    }

                    return WM_USER_L2NHUDGAMESTATE;
                }

                else if (cds.dwData == new IntPtr(81))
                {
                    try
                    {
                        Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                        var hide = Encoding.Unicode.GetString(_ipcBuffer, 0, cds.cbData);
                        OnMsgReceived(hide, SideSoftware.PtClose);
                        pHandled = true;
                    }
                    catch (Exception exception)
                    {
                        LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", exception);
                    }

                    return new IntPtr(82);
                }

                else if (cds.dwData == new IntPtr(2184))
                {
                    Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.Unicode.GetString(_ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.Scalable);
                }

                else if (cds.dwData == new IntPtr(34946))
                {
                    Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.Unicode.GetString(_ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.Winamax);
                }

                else if (cds.dwData == new IntPtr(61719))
                {
                    Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.Unicode.GetString(_ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.WinamaxZoom);
                }
                    
                else if (cds.dwData == new IntPtr(102))
                {
                    Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.ASCII.GetString(_ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.Holdem);
                }

                else if (cds.dwData == new IntPtr(258))
                {
                    Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.Unicode.GetString(_ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.GgBall);
                }

                else if (cds.dwData == new IntPtr(274))
                {
                    Marshal.Copy(cds.lpData, this._ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.ASCII.GetString(this._ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.PtSnap1);
                }

                else if (cds.dwData == new IntPtr(275))
                {
                    Marshal.Copy(cds.lpData, this._ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.ASCII.GetString(this._ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.PtSnap2);
                }

                else if (cds.dwData == new IntPtr(512))
                {
                    Marshal.Copy(cds.lpData, this._ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.GetEncoding(1252).GetString(this._ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.Unibet);
                }

                else if (cds.dwData == new IntPtr(288))
                {
                    Marshal.Copy(cds.lpData, _ipcBuffer, 0, cds.cbData);
                    var hand = Encoding.ASCII.GetString(_ipcBuffer, 0, cds.cbData);
                    OnMsgReceived(hand, SideSoftware.TruePoker);
                }
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", e);
            }

            return IntPtr.Zero;
        }

        public void OnMsgReceived(string msg, SideSoftware sideSoftware)
        {
            LogSessions.Hud.EnterMethod("OnMsgReceived");

            try
            {
                // parse message
                var dynMessage = DynamicMessageParser.Parse(msg, sideSoftware);

                List<IDynamicMessageData> earlyActions;

                if (dynMessage == null)
                {
                    LogSessions.Hud.LogError($"Can't parse message {sideSoftware.ToAbbr()} = {msg}");
                    LogSessions.Hud.LeaveMethod("OnMsgReceived");
                    return;
                }

                _indexDynamicMessages++;

                LogSessions.Hud.LogString(
                    sideSoftware.ToAbbr(),
                    $"#{_indexDynamicMessages}, {dynMessage}"
                );

                _lastTime = DateTime.Now;

                if (!EarlyActionsManager.OnMessageReceived(dynMessage, out earlyActions))
                {
                    LogSessions.Hud.LogMessage($"Action skipped because StartHand has not been received yet {dynMessage}");
                    LogSessions.Hud.LeaveMethod("OnMsgReceived");
                    return;
                }

                if (earlyActions != null) 
                    LogSessions.Hud.LogMessage($"Early actions detected for gamenumber={dynMessage.GameNumber}\n{earlyActions.AggregateToStr(x => x.ToString(), "\n")}");

                DynamicMessagesSequence messagesSequence = new DynamicMessagesSequence(dynMessage, earlyActions, sideSoftware)
                {
                    IndexOverall = _indexDynamicMessages,
                    IndexOnTable = DynamicMessagesIndexManager.GetIndexOnTable(dynMessage.TableHwnd)
                };

                //protection from overhelm by the crazy flow of dynamic hands
                if (_activityTableHwndDictionary.TryGetValue(messagesSequence.TableHwnd, out DateTime lastDate))
                {
                    _activityTableHwndDictionary[messagesSequence.TableHwnd] = DateTime.Now;
                    var dateSpan = DateTime.Now - lastDate;
                    if (dateSpan.TotalMilliseconds < 1)
                        Task.Delay(10).Wait();
                }
                else
                {
                    _activityTableHwndDictionary.Add(messagesSequence.TableHwnd, DateTime.Now);
                }

                _hudManager.OnDynamicMessagesReceived(messagesSequence);
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogException($"in MainWindow.OnMsgReceived\n{msg}", e);
            }

            LogSessions.Hud.LeaveMethod("OnMsgReceived");
        }

        public void OnPartyCaptionMsgReceived(string msg)
        {
            LogSessions.Hud.EnterMethod("OnPartyCaptionMsgReceived");

            try
            {
                Hand hand = _dynamicHandHelper.OnReceived(msg);
                if (hand != null)
                {
                    _indexDynamicMessages++;
                    hand.DynamicMessage = new DynamicMessagesSequence(new DynamicHandHistoryMessageData
                    {
                        OriginalMessage = msg,
                        GameNumber = hand.GameNumber,
                        TableHwnd = hand.TableHwnd
                    }, null, SideSoftware.PartyPoker)
                    {
                        IndexOverall = _indexDynamicMessages
                    };

                    _hudManager.OnPartyPokerDynamicHandReceived(hand, _indexPartyHand++);
                }
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique($"in MainWindow.OnPartyCaptionMsgReceived\n{msg}", e);
            }

            LogSessions.Hud.LeaveMethod("OnPartyCaptionMsgReceived");
        }


        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        private void ExitTotal()
        {
            var importStateProvider = Workflow.Get<ImportStateProvider>();
            bool isManualImportRunning = importStateProvider != null && importStateProvider.IsManualImportRunning;

            if (isManualImportRunning || AppWindowsHelper.FindWindows(x => x is EditorWindow || x is FilterEditorWindow || x is MultiEntityEditorWindow).Any())
            {
                if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.MainWindow.AreYouSureYouWantCloseApp) != MessageBoxResult.Yes)
                    return;
            }

            Close(); // closing main window will cause to close all app
        }

        
    }
} 
