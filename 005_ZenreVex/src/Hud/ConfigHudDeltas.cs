/*
 * Keeps per-element HUD position offsets in a single file-backed config, with one lazily created
 * shared instance. GetDelta and ShiftDelta both pick the first stored entry whose Hits accepts the
 * given HudDeltaParams. GetDelta reads that entry's offset, and ShiftDelta moves it or adds a new
 * entry. Load prunes entries whose element no longer appears in any HUD profile popup and saves
 * only when something was dropped. Every read or change of the list happens under one instance
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    [Serializable]
    public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
    {
        private static ConfigHudDeltas _instance;
        private readonly object _configLocker = new Object();

        /// <summary>
        /// The first access creates a throwaway instance and keeps whatever its Load returns, so
        /// pruning has already run on the shared object.
        /// </summary>
        public static ConfigHudDeltas I => _instance ?? (_instance = new ConfigHudDeltas().Load());

        public List<HudUserDelta> HudUserDeltas = new List<HudUserDelta>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point GetDelta(HudDeltaParams pars)
        {
            Point deltaResult;

            lock (_configLocker)
            {
                var existingDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
                // With no matching entry the result is new Point(), which is (0,0), so an element
                // that was never moved stays at its origin.
                deltaResult = existingDelta?.Delta ?? new Point();
            }

            return deltaResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigHudDeltas Load()
        {
            lock (_configLocker)
            {
                var config = base.Load();
                config.RemoveUnusedDeltas();
                return config;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShiftDelta(HudDeltaParams pars, Point delta)
        {
            lock (_configLocker)
            {
                var existingDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
                // Only the first matching entry is updated, so a later duplicate that Hits the
                // same parameters is never changed.
                if (existingDelta != null)
                    existingDelta.Delta = existingDelta.Delta.Shift(delta.X, delta.Y);
                else
                    HudUserDeltas.Add(new HudUserDelta
                    {
                        Delta = delta,
                        ElementGuid = pars.ElementGuid,
                        GameType = pars.GameType,
                        Room = pars.Room,
                        SeatNmb = pars.SeatNmb,
                        TableSize = pars.TableSize,
                        IsReplayer = !ConfigReplayer.I.SynscronizeHUDWithRealGame && pars.IsReplayer,
                        IsShownCards = pars.IsShownCards,
                    });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveUnusedDeltas()
        {
            lock (_configLocker)
            {
                // The query is deferred, so it is enumerated again for every Contains check made
                // inside RemoveAll.
                var activeGuids = global::Common.Workflow.Get<Repository<HudProfile>>().ListObjects
                    .SelectMany(x => x.Popup.GetAllStatPageItems())
                    .Select(x => x.IdInPage);

                bool isAnythingRemoved = false;

                // Entries for seat 0 or lower and entries flagged IsShownCards are always kept,
                // even when their element guid is gone.
                isAnythingRemoved |= HudUserDeltas.RemoveAll(x => !activeGuids.Contains(x.ElementGuid) && x.SeatNmb > 0 && !x.IsShownCards) > 0;

                if (isAnythingRemoved)
                    Save();
            }
        }
    }
}
