/*
 * Caches, per stat page item id, whether that item holds a StatsTable detected as a preflop chart
 * and is not ignored, across the popups of every HUD profile and popup profile. Prepare rebuilds
 * the cache under a lock while a ManualResetEvent is reset, then clears the rebuild flag.
 * StatPageItemContainsPreflopChart rebuilds first when the flag is set, then reads the cache,
 * returning false for unknown ids. The update handlers only set that flag, so the rebuild is
 * deferred to the next lookup. ShowWarningOnce shows the preflop charts warning dialog on its
 * first call only.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    using System.Collections.Generic;

    public class PreflopChartsDetectionManager
    {
        /// <summary>
        /// Maps the IdInPage of each StatsTable item to its detection result; filled by Prepare and
        /// read by lookups.
        /// </summary>
        private readonly Dictionary<Guid, bool> statPageItemGuidsAndStateDictionary = new Dictionary<Guid, bool>();
        private readonly object lockObject = new object();
        private readonly ManualResetEvent manualResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Set by the update handlers; while true, the next lookup calls Prepare, which sets it
        /// back to false.
        /// </summary>
        private bool hudContainsPreflopChart;
        private bool wasWarningShown;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StatPageItemContainsPreflopChart(Guid statPageItemGuid)
        {
            lock (lockObject)
            {
                if (hudContainsPreflopChart)
                {
                    // Prepare takes the same lock again on this thread, which a C# lock allows, so
                    // the rebuild finishes before the read below.
                    Prepare();
                }
                manualResetEvent.WaitOne();
                bool state;
                if (statPageItemGuidsAndStateDictionary.TryGetValue(statPageItemGuid, out state))
                {
                    return state;
                }
            }
            // Reached only when the id is not in the cache.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowWarningOnce()
        {
            if (!wasWarningShown)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.MainWindow.PreflopChartsWarning);
                // The flag is set after the dialog call returns, so the warning is marked as shown
                // only after ShowOkDialog completes.
                wasWarningShown = true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopChartsDetectionManager Prepare()
        {
            LogSessions.Main.LogMessage("PreflopChartsDetectionManager.Prepare");
            var sw = Stopwatch.StartNew();
            object locker = lockObject;
            lock (locker)
            {
                // Reset and Clear happen together under the lock, so a lookup never sees a
                // half-built cache.
                manualResetEvent.Reset();
                statPageItemGuidsAndStateDictionary.Clear();

                // Union merges both profile lists and removes repeated popups by their equality,
                // so a popup shared by several profiles is scanned once.
                var popups = Workflow.Get<Repository<HudProfile>>().ListObjects.Select(x => x.Popup)
                    .Union(Workflow.Get<Repository<PopupProfile>>().ListObjects.Select(x => x.Popup))
                    .Distinct();
                foreach (var popup in popups)
                {
                    var statPageItems = popup.GetAllStatPageItems()
                        .Where(x => x.Content is StatsTable);
                    foreach (var statPageItem in statPageItems)
                    {
                        // An item counts only when it has no display options or is not marked
                        // ignored, and detection on its table succeeds.
                        statPageItemGuidsAndStateDictionary.AddIfNotExists(statPageItem.IdInPage,
                            (statPageItem.DisplayOptions == null || !statPageItem.DisplayOptions.IsIgnored) &&
                            PreflopChartsDetectionHelper.DetectPreflopChart((StatsTable) statPageItem.Content));
                    }
                }
                hudContainsPreflopChart = false;
                manualResetEvent.Set();
            }
            sw.Stop();
            LogSessions.Main.LeaveMethod($"PreflopChartsDetectionManager.Prepare ({sw.Elapsed})");
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPopupUpdated(Popup popup)
        {
            hudContainsPreflopChart = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnHudProfileContentUpdated(HudProfile hudProfile)
        {
            OnPopupUpdated(hudProfile.Popup);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPopupProfileContentUpdated(PopupProfile popupProfile)
        {
            OnPopupUpdated(popupProfile.Popup);
        }
    }
}
