/*
 * Runs a one-time migration of saved filters. Only filters not yet flagged as updated are checked.
 * If a filter's file exists and was last written before a fixed cutoff, each of its actions whose
 * Positions is exactly the full set of ten seats without Straddle gets Straddle added, and then
 * the filter is saved and flagged. Filters whose file is missing or newer stay unflagged and are
 * checked again on any later call.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class Update3_2_1_177 : IUpdateStartupHandler
    {
        /// <summary>
        /// UpdateFirstRunner checks this string against ConfigUpdates to decide whether
        /// OnUpdatedFirstRun has already run.
        /// </summary>
        public string Version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "3.2.1.177"; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUpdatedFirstRun() =>
            UpdateFilters();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateFilters() =>
            Workflow.Get<Repository<Filter>>()
                .ListObjects
                .Where(x => x.IsUpdatedIn3_2_1_177 == false)
                .ForEach(x =>
                {
                    var filterPath = x.GetFilePath();
                    if (File.Exists(filterPath) && File.GetLastWriteTime(filterPath) < new DateTime(2018, 01, 10))
                    {
                        x.GetAllActions()
                            .Where(y => y.Positions == (
                                Positions.UTG | Positions.UTG1 | Positions.UTG2 |
                                Positions.MP | Positions.MP1 | Positions.MP2 |
                                Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                            .ForEach(y => { y.Positions = Positions.Straddle | 
                                               Positions.UTG | 
                                               Positions.UTG1 | 
                                               Positions.UTG2 |
                                               Positions.MP | 
                                               Positions.MP1 | 
                                               Positions.MP2 |
                                               Positions.CO | 
                                               Positions.BTN | 
                                               Positions.SB | 
                                               Positions.BB; });
                        x.SaveEntity();
                        x.IsUpdatedIn3_2_1_177 = true;
                    }
                });
    }
}
