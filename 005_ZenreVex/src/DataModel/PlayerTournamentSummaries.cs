using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's results in his tournaments, one per tournament id.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlayerTournamentSummaries
    {
        [ProtoMember(1)]
        public List<PlayerTournamentSummary> Summaries = new List<PlayerTournamentSummary>();

        /// <summary>
        /// Oldest first (by start date, then tournament id).
        /// </summary>
        public List<PlayerTournamentSummary> GetAllSummariesSorted()
        {
            return Summaries.OrderBy(x => x, new PlayerTournamentSummaryComparer()).ToList();
        }

        /// <summary>
        /// Null when the player has no result in the tournament.
        /// </summary>
        public PlayerTournamentSummary GetSummary(long tournamentId)
        {
            return Summaries.FirstOrDefault(x => x.TournamentId == tournamentId);
        }

        /// <summary>
        /// Takes the results of tournaments not held yet.
        /// </summary>
        public void Add(PlayerTournamentSummaries other)
        {
            if (other?.Summaries == null)
                return;

            foreach (var summary in other.Summaries.Where(x => GetSummary(x.TournamentId) == null))
                Summaries.Add(summary);
        }
    }
}
