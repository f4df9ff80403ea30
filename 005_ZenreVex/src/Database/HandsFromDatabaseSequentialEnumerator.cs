using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Yields hands one at a time by querying the handhistory table once per id. Ids of 0 are
    /// skipped, and an id whose query throws is logged and skipped.
    /// </summary>
    public class HandsFromDatabaseSequentialEnumerator : IEnumerator<Hand>
    {
        private readonly IEnumerable<int> _handsIds;

        private IEnumerator<int> _handsIdsEnumerator;
        private Hand _current;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandsFromDatabaseSequentialEnumerator(IEnumerable<int> handsIds)
        {
            _handsIdsEnumerator = handsIds.GetEnumerator();
            _handsIds = handsIds;
        }

        /// <summary> Advances the enumerator to the next element of the collection.</summary>
        /// <returns> true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            bool succesfullyRead = false;

            // The loop moves past zero ids and failed queries, so one bad row does not end the
            // enumeration. It returns false only when the ids run out.
            while (!succesfullyRead && _handsIdsEnumerator.MoveNext())
            {
                var handId = _handsIdsEnumerator.Current;
                if (handId == 0)
                {
                    continue;
                }

                try
                {
                    // If no row matches the id, FirstOrDefault leaves Current at its default value
                    // while MoveNext still returns true.
                    _current = QueryExtensions.ExecuteQuery($"select hh_id, room_id,hh from handhistory WHERE hh_id = {handId}",
                            dr => Hand.FromDatabaseHh(dr[0].ToInt(), (Poker.Rooms)dr[1].ToInt(), dr[2].ToString()))
                        .FirstOrDefault();

                    succesfullyRead = true;
                }
                catch (Exception e)
                {
                    LogSessions.Database.LogExceptionUnique("In " + nameof(HandsFromDatabaseSequentialEnumerator) + "." + nameof(MoveNext), e);
                }
            }

            return succesfullyRead;
        }

        /// <summary>Sets the enumerator to its initial position, which is before the first element in the collection.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // A fresh enumerator is taken from the stored sequence, so the ids are read again from
            // the start. Current keeps the last hand until the next MoveNext.
            _handsIdsEnumerator = _handsIds.GetEnumerator();
            Dispose();
        }

        /// <summary> Gets the element in the collection at the current position of the enumerator.</summary>
        /// <returns> The element in the collection at the current position of the enumerator.</returns>
        public Hand Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _current; }
        }

        /// <summary> Gets the current element in the collection.</summary>
        /// <returns> The current element in the collection.</returns>
        object IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Current;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
    }
}
