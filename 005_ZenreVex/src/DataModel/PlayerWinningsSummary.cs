/*
 * Combines a player's cash and tournament results so both can be built, copied and counted
 * together. FromPlayerInHand routes a parsed hand to one side. Tournament hands feed
 * TournamentsWinData through its finish, rebuy and bounty calls, and other hands replace
 * CashWinData with a single-hand record. FromTournamentSummary fills only the tournament side from
 * a parsed summary, and TotalHandsCount adds the two sides' counts.
 */
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerWinningsSummary
    {
        /// <summary>
        /// Both parts start non-null, so TotalHandsCount, Clone and the factory methods can
        /// dereference them without checks.
        /// </summary>
        public PlayerWinningsSummary()
        {
            CashWinData = new PlayerStatisticsWinData();
            TournamentsWinData = new TournamentsWinData();
        }

        /// <summary>
        /// Cash game winnings.
        /// </summary>
        [ProtoMember(1)]
        public PlayerStatisticsWinData CashWinData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Tournaments winnings.
        /// </summary>
        [ProtoMember(2)]
        public TournamentsWinData TournamentsWinData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Cash and tournament hands count.
        /// </summary>
        public int TotalHandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.CashWinData.HandsCount + this.TournamentsWinData.HandsCount; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, ParseAndProcess.Hand hand)
        {
            PlayerWinningsSummary playerWinnings = new PlayerWinningsSummary();

            // A hand counts toward exactly one side; for tournament hands the cash side stays at
            // its zeroed default.
            if (hand.IsTourney)
            {
                playerWinnings.TournamentsWinData.HandsCount = 1;

                // Finish results are recorded only in the hand where the player left the
                // tournament.
                if (player.TournamentInfo.LeftTournament)
                {
                    // Points tournaments pass a zero prize and buy-in, so they add no money to the
                    // results.
                    bool isPointsTourney = hand.TournamentInfo.Currency == Poker.Currencies.Points;
                    playerWinnings.TournamentsWinData.OnFinishedTournament(
                        isPointsTourney ? 0 : player.TournamentInfo.Prize,
                        isPointsTourney ? 0 : hand.TournamentInfo.BuyInWithRake);
                }

                // Rebuys and bounties are recorded only when their amounts are positive; the
                // bounty is passed together with the buy-in including rake.
                if (player.TournamentInfo.RebuyAmount > 0)
                {
                    playerWinnings.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount, player.TournamentInfo.RebuysCount);
                }

                if (player.TournamentInfo.Bounty > 0)
                {
                    playerWinnings.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                }
            }
            else
            {
                playerWinnings.CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand);
            }

            return playerWinnings;
        }

        /// <summary>
        /// Builds the copy from each part's Clone result instead of assigning this instance's part
        /// references.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerWinningsSummary Clone()
        {
            return new PlayerWinningsSummary
            {
                CashWinData = this.CashWinData.Clone(),
                TournamentsWinData = this.TournamentsWinData.Clone(),
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerWinningsSummary FromTournamentSummary(ParseAndProcess.Entities.PlayerTournamentSummaryParseData playerSummary, ParseAndProcess.Entities.TournamentSummaryParseData tournamentSummary)
        {
            // Only the tournament side is filled; CashWinData keeps the empty record from the
            // constructor.
            PlayerWinningsSummary winData = new PlayerWinningsSummary();
            // The prize and buy-in are converted from the tournament's currency into the currency held by
            // TournamentsWinData.
            winData.TournamentsWinData.OnFinishedTournament(playerSummary.Prize.ConvertCurrencies(
                tournamentSummary.Currency, winData.TournamentsWinData.Currency), tournamentSummary.BuyInWithRake.ConvertCurrencies(
                tournamentSummary.Currency, winData.TournamentsWinData.Currency));

            return winData;
        }
    }
}
