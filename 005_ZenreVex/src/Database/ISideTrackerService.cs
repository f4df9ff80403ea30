using System;
using System.Collections.Generic;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Identifies which other tracker database the hands are read from.
    /// </summary>
    public enum SideTrackers
    {
        /// <summary>
        /// Holdem Manager v1
        /// </summary>
        HM1,
        /// <summary>
        /// Holdem Manager v2
        /// </summary>
        HM2,
        /// <summary>
        /// Poker Tracker v3
        /// </summary>
        PT3,
        /// <summary>
        /// Poker Tracker v4
        /// </summary>
        PT4
    }

    /// <summary>
    /// Reads hand histories as raw text from another tracker's database.
    /// </summary>
    public interface ISideTrackerService
    {
        IEnumerable<string> GetNewHands();
        IEnumerable<string> GetAllHands();
        /// <summary>
        /// Hands played before minDatePlayed are left out.
        /// </summary>
        IEnumerable<string> GetAllHands(DateTime minDatePlayed);

        /// <summary>
        /// Tells whether the open connection points to a database of the expected tracker type.
        /// </summary>
        bool VerifyDatabaseType(NpgsqlConnection conn);
    }
}
