using System.Collections.Generic;
using CalsaLia.PokerMasterCore.Services;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterDuplicateTableChecker
    {
        /// <summary>
        /// Public and never initialized here, so callers must assign it before use.
        /// </summary>
        public Dictionary<long, SourceDestination> _cache;
    }
}
