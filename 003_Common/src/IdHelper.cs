using System;
using System.Collections.Generic;

namespace Common
{
    public static class IdHelper
    {
        /// <summary>
        /// A random 32-bit id taken from a new Guid, so ids made in different runs do not repeat in
        /// practice. It may be negative.
        /// </summary>
        public static int GenerateUniqueId()
        {
            return BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
        }

        /// <summary>
        /// The smallest positive id not yet in existingIds, e.g. 1, 2, 4 gives 3.
        /// </summary>
        public static int GenerateUniqueShortId(List<int> existingIds)
        {
            var used = new HashSet<int>(existingIds);
            var id = 1;
            while (used.Contains(id))
                id++;
            return id;
        }
    }
}
