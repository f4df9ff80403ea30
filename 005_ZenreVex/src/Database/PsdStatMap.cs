/*
 * Accumulates stat counters keyed by short id into Data, which must be assigned before Add runs
 * because Add locks on it.
 */
#region

using System.Collections.Generic;
using ZenreVex.DataModel;

#endregion

namespace ZenreVex.Database
{
    public class PsdStatMap
    {
        public Dictionary<ushort, StatData> Data;

        public void Add(Dictionary<ushort, StatData> data)
        {
            lock (Data)
            {
                foreach (var entry in data)
                {
                    StatData statData = null;
                    if (Data.TryGetValue(entry.Key, out statData))
                    {
                        statData.IncrementExpressionsVariables(entry.Value);
                    }
                    else
                    {
                        // A new key stores the incoming StatData object itself, so later merges
                        // into that key also change the caller's instance.
                        Data.Add(entry.Key, entry.Value);
                    }
                }
            }
        }
    }
}
