/*
 * Finds stored hand histories that still need building, counts them, and records progress in the
 * key_value table. Reads filter handhistory rows by the last built hh_id and by last_import_nmb
 * differing from the current import number. MarkHandAsBuilt keeps progress in memory under
 * LockObject, and Flush writes it out, either on demand or after more than 5000 marks.
 * ClearAllStatistics resets the stored counters and bumps import_nmb so that hands can be built
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.Import.Entities;
using Npgsql;
using static Common.PgDatabaseHelper;
using static Common.QueryExtensions;
using static Common.DateTimeHelper;
using static ZenreVex.Database.QueryExtensions;
using static Common.Logger;

namespace ZenreVex.Import
{
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        /// <summary>
        /// Guards CountBuiltFromLastSave and HhIdOfLastBuiltHand. Flush locks it again when called
        /// from MarkHandAsBuilt, which works because C# lock is re-entrant on the same thread.
        /// </summary>
        protected object LockObject = new object();
        /// <summary>
        /// Counts hands marked since the last Flush; this is added to built_hands_count when
        /// written out.
        /// </summary>
        protected int CountBuiltFromLastSave;

        // -1 until the stored value is read.
        private int hhIdOfLastBuiltHand = -1;
        protected int HhIdOfLastBuiltHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // If the stored value is itself -1, the field stays -1, so every later read
                // queries the database again.
                if (hhIdOfLastBuiltHand == -1) hhIdOfLastBuiltHand = 
@"SELECT 
    value 
FROM key_value 
WHERE key = 'hh_id_of_last_built_hand'".ExecuteInt();
                return hhIdOfLastBuiltHand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => hhIdOfLastBuiltHand = value;
        }


        /// <summary>
        /// Placeholder {0} is the current import number and {1} the stored last built id. The id
        /// comes from DatabaseService, not the cached property, so marks not yet flushed are not
        /// excluded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandHistoryFromDb> GetUnbuiltHands()
            => string.Format(@"
                SELECT hh_id, room_id, hh 
                FROM handhistory 
                WHERE hh_id > {1} and last_import_nmb!={0} ORDER BY hh_id asc",
                    DatabaseService.GetIntValue("import_nmb"),
                    DatabaseService.GetIntValue(DatabaseService.HhIdOfLastBuiltHandKey))
                .ExecuteHandHistoriesFromDb();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandHistoryFromDb> GetUnbuiltHands(DateTime minDatePlayed)
        {
            // As an iterator, these checks run only when enumeration starts, not when the method
            // is called.
            if (minDatePlayed > DatabaseService.MaxDatePlayed)
                yield break;

            // A date earlier than every stored hand filters nothing, so the query without a date
            // condition is used.
            if (minDatePlayed < DatabaseService.MinDatePlayed)
            {
                foreach (var handHistoryFromDb in this.GetUnbuiltHands())
                    yield return handHistoryFromDb;
                yield break;
            }

            // Here {0} is the import number, {1} the formatted date and {2} the last built id.
            foreach (var handHistoryFromDb in
                string.Format(@"
                SELECT hh_id, room_id, hh 
                FROM handhistory 
                WHERE hh_id > {2}
                        AND date_played >= timestamp '{1}'
                        AND last_import_nmb!={0} ORDER BY hh_id asc",
                    DatabaseService.GetIntValue("import_nmb"),
                    minDatePlayed.ToString(Format_yyyy_mm_dd_H_mm_ss),
                    DatabaseService.GetIntValue(DatabaseService.HhIdOfLastBuiltHandKey))
                .ExecuteHandHistoriesFromDb())
                yield return handHistoryFromDb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IncrementHhCount(int value) => DatabaseService.IncrementValue(DatabaseService.HhCountKey, value);

        /// <summary>
        /// With no argument it adds one to the built hands counter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IncreamentBuiltHandsCount(int value = 1) => DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetUnbuiltHandsCount()
        {
            var builtCount = DatabaseService.GetBuiltHandsCount();
            var totalCount = DatabaseService.GetHandsCount();
            var maxIdForBuild = DatabaseService.GetIntValue(DatabaseService.HhIdOfLastBuiltHandKey);
            // The total count is compared with the built count. For example, 10000 hands with
            // 10000 built gives 0, while 12000 hands, 9000 built and last id 9500 gives
            // 12000 - 9000 = 3000.
            if (totalCount <= builtCount)
                return 0;

            return totalCount - builtCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetUnbuiltHandsCount(DateTime minDatePlayed)
        {
            if (minDatePlayed > DatabaseService.MaxDatePlayed)
                return 0;

            // A date at or before the earliest hand falls back to the counter-based count rather
            // than a row count.
            if (minDatePlayed <= DatabaseService.MinDatePlayed)
                return this.GetUnbuiltHandsCount();

            return
string.Format(@"SELECT count(hh_id)
                            FROM handhistory 
                            WHERE 
                                hh_id > {2}
                            AND date_played >= timestamp '{1}'
                            AND last_import_nmb!={0}",
                    DatabaseService.GetIntValue("import_nmb"),
                    minDatePlayed.ToString(Format_yyyy_mm_dd_H_mm_ss),
                    DatabaseService.GetIntValue(DatabaseService.HhIdOfLastBuiltHandKey))
                .ExecuteInt();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasUnbuiltHands() => this.GetUnbuiltHandsCount() > 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MarkHandAsBuilt(int hhId)
        {
            // The counter and the last id are updated together, so a concurrent Flush never writes
            // one without the other.
            lock (LockObject)
            {
                CountBuiltFromLastSave++;
                HhIdOfLastBuiltHand = hhId;
                // The 5001st mark since the last save triggers the write and resets the counter to
                // 0.
                if (CountBuiltFromLastSave > 5000)
                    this.Flush();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
        {
            lock (LockObject)
            {
                // Both updates go out as one command and are skipped when nothing has been marked.
                // The last id is read through the property, so it may query the database first.
                if (CountBuiltFromLastSave > 0)
$@"
UPDATE key_value SET value = {HhIdOfLastBuiltHand} WHERE key = 'hh_id_of_last_built_hand';
UPDATE key_value SET value = value::int + {CountBuiltFromLastSave} WHERE key = 'built_hands_count'".ExecuteNonQuery();
                CountBuiltFromLastSave = 0;
            }
        }

        /// <summary>
        /// Reads only the stored counter, so hands marked but not yet flushed are not counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasBuiltHands()=> "SELECT value FROM key_value WHERE key = 'built_hands_count'".ExecuteInt() > 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearAllStatistics()
        {
            try
            {
                ClearTable("player_pdi");

                // Incrementing import_nmb means no row's last_import_nmb matches the new value,
                // and the last built id goes back to 0. Every row is therefore eligible again.
                LargeObjectsTableHelper.ClearObjects();
$@"
UPDATE key_value SET value = 0 where key = 'built_hands_count';
UPDATE key_value SET value = 0 where key = 'hh_id_of_last_built_hand';
UPDATE key_value SET value ={DatabaseService.GetIntValue("import_nmb")}+1 where key = 'import_nmb';".ExecuteNonQuery();
                // The tournament summaries are built again as well.
                DatabaseService.SetValue(UnbuiltTournamentSummariesProvider.MaxImportedSummaryIdKey, 0);
                DatabaseService.SetValue(UnbuiltTournamentSummariesProvider.SummariesBuiltCountKey, 0);

                // Published only after every reset step succeeds.
                Workflow.EventAggregator.GetEvent<StatisticsCleared>().Publish(null);
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining steps, is logged, and is not rethrown to the
                // caller.
                Logger.Main.LogException("in ClearAllStatistics", ex);
            }
        }
    }
}
