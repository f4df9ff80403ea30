using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's tournament results in Currency: prizes won (bounties included), buy-ins paid
    /// (rebuys included), the bounties on their own, and the tournaments finished.
    /// </summary>
    [ProtoContract]
    public class TournamentsWinData : ICloneable<TournamentsWinData>
    {
        [ProtoMember(1, IsRequired = true)]
        public Currencies Currency = ConfigCurrencies.I.MainCurrency;

        [ProtoMember(2)]
        public int HandsCount;

        [ProtoMember(3)]
        public double Prizes;

        [ProtoMember(4)]
        public double BuyIns;

        [ProtoMember(5)]
        public double Bounties;

        [ProtoMember(6)]
        public int CompletedTournamentsCount;

        public double NetWon => Prizes - BuyIns;

        /// <summary>
        /// Return on investment in percent; 0 without buy-ins.
        /// </summary>
        public double Roi => BuyIns > 0 ? NetWon * 100 / BuyIns : 0;

        public void OnFinishedTournament(double prize, double buyIn)
        {
            Prizes += prize;
            BuyIns += buyIn;
            CompletedTournamentsCount++;
        }

        /// <summary>
        /// rebuyAmount is the price of one rebuy.
        /// </summary>
        public void OnDidRebuy(double rebuyAmount, int rebuysCount)
        {
            BuyIns += rebuyAmount * rebuysCount;
        }

        /// <summary>
        /// A bounty is won money, so it counts in the prizes too. The buy-in of the tournament is
        /// not needed for the amount.
        /// </summary>
        public void AddBounty(double bounty, double buyInWithRake)
        {
            Prizes += bounty;
            Bounties += bounty;
        }

        /// <summary>
        /// Takes back what a tournament added (for example when its summary replaces what its
        /// hands gave).
        /// </summary>
        public void RollbackTournament(double prize, double buyIn, int tournamentsCount)
        {
            Prizes -= prize;
            BuyIns -= buyIn;
            CompletedTournamentsCount -= tournamentsCount;
        }

        /// <summary>
        /// Adds other's results, converted into this Currency.
        /// </summary>
        public void Add(TournamentsWinData other)
        {
            HandsCount += other.HandsCount;
            Prizes += other.Prizes.ConvertCurrencies(other.Currency, Currency);
            BuyIns += other.BuyIns.ConvertCurrencies(other.Currency, Currency);
            Bounties += other.Bounties.ConvertCurrencies(other.Currency, Currency);
            CompletedTournamentsCount += other.CompletedTournamentsCount;
        }

        public TournamentsWinData Clone()
        {
            return new TournamentsWinData
            {
                Currency = Currency,
                HandsCount = HandsCount,
                Prizes = Prizes,
                BuyIns = BuyIns,
                Bounties = Bounties,
                CompletedTournamentsCount = CompletedTournamentsCount
            };
        }
    }
}
