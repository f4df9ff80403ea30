using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public class LastHandsProviderDebug : ILastHandsProvider
    {
        public IEnumerable<Hand> GetLastHands(NicknameRoom player, int limit = int.MaxValue)
        {
            // The file is read again on each call, and only limit is applied to its hands.
            return HandsFromFilesProvider.GetHandsFromFile(Environment.CurrentDirectory + "\\lastHands.txt")
                .Take(limit).Select(x => x);
        }

        public IEnumerable<Hand> GetLastHandsKnownCards(NicknameRoom player, int limit = int.MaxValue)
        {
            // Returns exactly what GetLastHands does, with no known-cards check.
            return GetLastHands(player, limit);
        }
        
        public IEnumerable<Hand> GetLastHands(PlayerAliasKey player, int limit = int.MaxValue)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Hand> GetLastHandsKnownCards(PlayerAliasKey player, int limit = int.MaxValue)
        {
            throw new NotSupportedException();
        }
    }
}
