using System.Collections;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Writes a list for the log as its items, one per line.
    /// </summary>
    public class ListLogConverter
    {
        public string Convert(object value)
        {
            if (!(value is IEnumerable items))
                return value?.ToString();

            return string.Join("\n", items.Cast<object>().Select(x => x?.ToString()));
        }
    }
}
