/*
 * Routes incoming poker hands and dynamic table messages to one TableHudManager per table window,
 * and saves moves of HUD elements to the delta configuration. The constructor subscribes to event
 * aggregator events, while OnDynamicMessagesReceived, OnPartyPokerDynamicHandReceived and
 * OnLiveHandReceived are called directly. Each hand entry point takes _syncRoot, gets or creates
 * the table's manager through GetTableHudManager, and records the game number in
 * handsProcessedByDynMsg. That set means DynamicNewHandReceived is published at most once per game
 * number, and a later auto-import of the same game is not handled as a new hand. Most per-table
 * work is handed to thread-pool tasks, so the lock covers only lookup and bookkeeping;
 * OnTableClosed drops the table's manager and notifies the PSD cache.
 */
using Common;
using Common.Extensions;
using static Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ZenreVex.Hud
{
    public class HudManager
    {
        /// <summary>
        /// Keyed by table window handle; every read or write in this class happens under _syncRoot.
        /// </summary>
        public Dictionary<IntPtr, TableHudManager> TableHudManagers;
        private readonly IFindTable tableFinder;
        /// <summary>
        /// Set once any dynamic message comes from Pacific side software; after that, auto-imported
        /// Pacific hands are not routed as new hands.
        /// </summary>
        private bool _pacificAlreadyDetected;
        /// <summary>
        /// Highest msgIndex accepted by OnPartyPokerDynamicHandReceived; starting at -1 lets index
        /// 0 through.
        /// </summary>
        private int lastGGDynamicMessageReceived = -1;
        /// <summary>
        /// Guards the dictionary, the game-number set and both flags; GetTableHudManager takes it
        /// again while already held, which Monitor allows on the same thread.
        /// </summary>
        private readonly object _syncRoot = new object();

        private IRegHelper _regTableFinder;
        private TablesPsdCache psdCacheTables;
        /// <summary>
        /// Game numbers already routed by any entry point, shared by the dynamic, live and
        /// auto-import paths.
        /// </summary>
        private readonly HashSet<long> handsProcessedByDynMsg = new HashSet<long>();

        /// <summary>
        /// tableFinder finds the window of an auto-imported hand. The manager takes the
        /// auto-imported hands and the moves of HUD elements from the event aggregator.
        /// </summary>
        public HudManager(IFindTable tableFinder)
        {
            this.tableFinder = tableFinder;
            TableHudManagers = new Dictionary<IntPtr, TableHudManager>();
            _regTableFinder = Get<IRegHelper>();
            // Falls back to a fresh cache when Get returns null, so OnTableClosed can call it
            // without a null check.
            psdCacheTables = Get<TablesPsdCache>() ?? new TablesPsdCache();

            // Both handler kinds use the same dedupe set: hand arrivals go to
            // HandleHandAutoImported, and element moves go to the handlers that persist offsets.
            EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandleHandAutoImported);
            EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud);
            EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMovedInHud);
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownViewMovedInHud);
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnShowdownBoardViewMovedInHud);
        }

        /// <summary>
        /// Checks the message, marks Pacific detection, publishes the new-hand event for an unseen
        /// game, then queues the table manager's handling on the thread pool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
        {
            LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
            try
            {
                // These throws sit inside the try, so the catch below logs them and the caller
                // never sees them.
                if (msg == null)
                    throw new ArgumentNullException("msg");
                if (msg.TableHwnd == IntPtr.Zero)
                    throw new ArgumentException($"msg.TableHwnd can't be zero");

                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");
                    var tableHudManager = GetTableHudManager(msg.TableHwnd, msg.Room);
                    // Must be set before HandleHandAutoImported sees the matching imported hand,
                    // otherwise that hand would be treated as new.
                    if (msg.SideSoftware.IsPacific())
                        _pacificAlreadyDetected = true;

                    // Here the game number is added before publishing; the other paths publish
                    // first, but all do both under the lock.
                    if (!handsProcessedByDynMsg.Contains(msg.GameNumber))
                    {
                        handsProcessedByDynMsg.Add(msg.GameNumber);
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(msg.GameNumber, msg.Room, msg.TableHwnd, msg.SideSoftware));
                    }

                    tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");
                    // The task may run after the lock is released, so messages for one table can
                    // be handled concurrently.
                    Task.Factory.StartNew(() =>
                    {
                        tableHudManager.Log.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                        tableHudManager.HandleDynamicMsg(msg);
                        tableHudManager.Log.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                    });
                }
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogException($"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}", ex);
            }
            LogSessions.Hud.LeaveMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
        }        
     
        /// <summary>
        /// Drops out-of-order hands: with lastGGDynamicMessageReceived at 10, msgIndex 9 returns
        /// early while 10 or 11 is processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPartyPokerDynamicHandReceived(Hand hand, int msgIndex)
        {
            LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");

            try
            {
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");
                    if (msgIndex < lastGGDynamicMessageReceived)
                    {
                        LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
                        return;
                    }
                    var tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!handsProcessedByDynMsg.Contains(hand.GameNumber))
                    {
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
                        handsProcessedByDynMsg.Add(hand.GameNumber);
                    }

                    tableHudManager.Log.LogMessage($"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");
                    Task.Factory.StartNew(() =>
                    {
                        tableHudManager.HandleDynamicHand(hand);
                    });
                    // Updated only after the task is queued, so a hand that throws earlier does
                    // not advance the index; the exception then passes to the caller, as there is
                    // no catch.
                    lastGGDynamicMessageReceived = msgIndex;
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLiveHandReceived(Hand hand)
        {
            // These checks run before the try, so unlike OnDynamicMessagesReceived they reach the
            // caller.
            if (hand == null)
                throw new ArgumentNullException("hand");
            if (hand.TableHwnd == IntPtr.Zero)
                throw new InvalidOperationException("TableHwnd should be known until HUD initiation.");

            LogSessions.Hud.EnterMethod($"OnLiveHandReceived");
            try
            {
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage("Entered lock in OnLiveHandReceived");
                    var tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!handsProcessedByDynMsg.Contains(hand.GameNumber))
                    {
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
                        handsProcessedByDynMsg.Add(hand.GameNumber);
                    }

                    // Runs synchronously while the lock is held, unlike the other entry points,
                    // which queue a task.
                    tableHudManager.HandleDynamicHand(hand);
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnLiveHandReceived");
            }
        }

        /// <summary>
        /// Returns the TableHudManager of the table, creating it if it is not created yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TableHudManager GetTableHudManager(IntPtr tableHwnd, Rooms room)
        {
            TableHudManager tableHudManager;

            // There should be only single thread cycle through this function just in case.
            // We don't want to create two managers and a potential race will result in a new dictionary item replace.
            lock (_syncRoot)
            {
                // A window handle gets one manager for its lifetime; the room argument is used
                // only when the manager is first created.
                if (!TableHudManagers.TryGetValue(tableHwnd, out tableHudManager))
                {
                    TableHudManagers.Add(tableHwnd, tableHudManager = new TableHudManager(tableHwnd, room, false));
                }
            }

            return tableHudManager;
        }

        /// <summary>
        /// Ignored unless AutoImportWorker is started; otherwise the hand either only refreshes
        /// showdown cards or, if new, is routed to its table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHandAutoImported(Hand hand)
        {
            if (!AutoImportWorker.IsStarted)
                return;

            LogSessions.Hud.EnterMethod("HM.OnHandAI");

            try
            {
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");

                    // A hand counts as already handled if its game number is known, it has no
                    // hero, it is Zoom, or it is Pacific after a Pacific dynamic message was seen.
                    if (handsProcessedByDynMsg.Contains(hand.GameNumber)
                        || !hand.HasHero
                        || hand.IsZoom
                        || (hand.Room == Rooms.Pacific && _pacificAlreadyDetected))
                    {
                        // Even for handled hands, opponents' known pocket cards are still shown,
                        // but only on a table that already has a manager.
                        if (!hand.IsZoom && hand.Players.Any(x => !x.IsHero && x.IsCardsKnown) && hand.HasHero)
                        {
                            LogSessions.Hud.LogMessage($"Showing known pocket cards in HUD for processed hand #{hand.GameNumber} on table {hand.TableName}");

                            // A non-zero TableHwnd on the hand is used as is; only otherwise does
                            // tableFinder search for the window.
                            var tableHwnd = hand.TableHwnd == IntPtr.Zero ? tableFinder.FindTable(hand) : hand.TableHwnd;
                            if (tableHwnd != IntPtr.Zero)
                            {
                                hand.TableHwnd = tableHwnd;
                                // Uses a plain lookup rather than GetTableHudManager, so no
                                // manager is created just to show cards.
                                var tableHudManager = TableHudManagers.GetValue(tableHwnd);
                                if (tableHudManager != null)
                                {
                                    // A null info skips the update; otherwise the call goes
                                    // through DispatcherHelper.InvokeIfNotSTA at Normal priority.
                                    var info = ShowdownHudInfo.FromHand(hand);
                                    if (info != null)
                                        DispatcherHelper.InvokeIfNotSTA(() =>
                                        {
                                            tableHudManager.HandleNewShowdownInfo(info);
                                        }, DispatcherPriority.Normal);
                                }
                            }
                        }
                    }
                    else
                    {
                        // try to find table hwnd
                        var tableHwnd = hand.TableHwnd == IntPtr.Zero ? tableFinder.FindTable(hand) : hand.TableHwnd;
                        // A missing window only logs; the game number is still recorded below, so
                        // the same hand is not tried again.
                        if (tableHwnd == IntPtr.Zero)
                        {
                            LogSessions.Hud.LogErrorUnqiue($"Can't find descriptor for table \"{hand.TableName}\"");
                        }
                        else
                        {
                            hand.TableHwnd = tableHwnd;
                            var tableHudManager = GetTableHudManager(tableHwnd, hand.Room);

                            // go
                            tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");
                            Task.Factory.StartNew(() =>
                            {
                                tableHudManager.OnHandAutoImported(hand);
                            });
                        }
                        // Recording it here makes later dynamic messages for this game skip
                        // publishing DynamicNewHandReceived.
                        handsProcessedByDynMsg.Add(hand.GameNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in HudManager.OnHandAutoImported", ex);
            }
            LogSessions.Hud.LeaveMethod("HM.OnHandAI");
        }

        /// <summary>
        /// Removes the manager at once and disposes it on the thread pool, so a new message for the
        /// same handle gets a fresh manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTableClosed(IntPtr tableHwnd)
        {
            LogSessions.Hud.EnterMethod("HudManager.OnTableClosed");

            lock (_syncRoot)
            {
                var tableHudManager = TableHudManagers.GetValue(tableHwnd);
                if (tableHudManager != null)
                {
                    Task.Run(() =>
                    {
                        tableHudManager.Dispose();
                    });
                    TableHudManagers.Remove(tableHwnd);
                }

                // Called even when no manager existed for the handle.
                psdCacheTables.HandleTableClosed(tableHwnd);
            }

            LogSessions.Hud.LeaveMethod("HudManager.OnTableClosed");
        }

        /// <summary>
        /// Each of the four move handlers shifts the stored offset of the moved element by the drag
        /// delta and saves the configuration right away.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs a)
        {
            ConfigHudDeltas.I.ShiftDelta(a.StatPageItemViewLogical.HudDeltaParams, a.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHudMenuMovedInHud(HudMenuMovedEventArgs a)
        {
            ConfigHudDeltas.I.ShiftDelta(a.HudMenuLogical.HudDeltaParams, a.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowdownViewMovedInHud(ShowdownSeatViewMovedEventArgs a)
        {
            ConfigHudDeltas.I.ShiftDelta(a.ViewLogical.HudDeltaParams, a.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowdownBoardViewMovedInHud(ShowdownBoardViewMovedEventArgs a)
        {
            ConfigHudDeltas.I.ShiftDelta(a.ViewLogical.HudDeltaParams, a.Delta);
            ConfigHudDeltas.I.Save();
        }
    }
}
