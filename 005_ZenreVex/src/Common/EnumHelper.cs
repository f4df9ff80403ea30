using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        /// <summary>
        /// Every value the enum declares, in declaration order.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The single-bit values of a [Flags] enum that are set in flags.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(T flags)
        {
            var value = Convert.ToInt64(flags);
            return GetValues<T>().Where(x =>
            {
                var flag = Convert.ToInt64(x);
                return flag != 0 && (flag & (flag - 1)) == 0 && (value & flag) == flag;
            });
        }
    }
}
