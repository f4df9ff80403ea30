using Common;
using ZenreVex.Common.Extentions;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Stores user-chosen markers for groups of linked accounts, keyed by alias id.
    /// </summary>
    public class AliasColorMarkersRepository : KeyValueRepository<int, AliasColorMarker>
    {
    }
}
