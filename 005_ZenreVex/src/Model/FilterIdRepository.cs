using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Gives every filter (and filter group or required stat) id a short id of two bytes, under
    /// which its statistics are stored. The pairs are kept in the config file, so a short id never
    /// changes once given. Short ids start at 1; 0 means "none".
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class FilterIdRepository : SingleFileObject<FilterIdRepository>
    {
        [ProtoMember(1)]
        public Dictionary<int, ushort> ShortIds = new Dictionary<int, ushort>();

        private static readonly object instanceLocker = new object();
        private static FilterIdRepository instance;

        private readonly object locker = new object();

        /// <summary>
        /// The pairs read from the config file on first use.
        /// </summary>
        public static FilterIdRepository I
        {
            get
            {
                lock (instanceLocker)
                {
                    return instance ?? (instance = new FilterIdRepository().Load());
                }
            }
        }

        /// <summary>
        /// The short id of the id; a new id gets the next free short id, and the file is saved.
        /// </summary>
        public ushort GetShort(int id)
        {
            lock (locker)
            {
                ushort shortId;
                if (ShortIds.TryGetValue(id, out shortId))
                    return shortId;

                int next = ShortIds.Count == 0 ? 1 : ShortIds.Values.Max() + 1;
                if (next > ushort.MaxValue)
                    throw new InvalidOperationException("No short filter ids are left");

                shortId = (ushort)next;
                ShortIds.Add(id, shortId);
                Save();

                return shortId;
            }
        }

        /// <summary>
        /// The id that was given shortId; 0 when none was.
        /// </summary>
        public int GetId(ushort shortId)
        {
            lock (locker)
            {
                foreach (var pair in ShortIds)
                {
                    if (pair.Value == shortId)
                        return pair.Key;
                }

                return 0;
            }
        }
    }
}
