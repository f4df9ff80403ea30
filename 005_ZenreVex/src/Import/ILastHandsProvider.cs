/*
 * Returns a player's last hands, or only those with known cards; the default limit of int.MaxValue
 * sets no practical cap.
 */
using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface ILastHandsProvider
    {
        IEnumerable<Hand> GetLastHands(PlayerAliasKey player, int limit = int.MaxValue);
        IEnumerable<Hand> GetLastHandsKnownCards(PlayerAliasKey player, int limit = int.MaxValue);
    }
}
