using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Items shown with stats must implement this so that those stats are built during import.
    /// </summary>
    public interface IHasRequiredStatsToImport
    {
        /// <summary>
        /// Returns required stats to use with this object.
        /// If somebody has some required stats to show, it must have this interface.
        /// For example action displaying line may use such stats.
        /// This is used to calculate stats on import.
        /// </summary>
        /// <returns>Required stats to use with this object</returns>
        IEnumerable<RequiredStats> GetRequiredStatsToImport();
    }
}
