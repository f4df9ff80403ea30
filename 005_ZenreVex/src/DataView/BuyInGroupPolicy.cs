/*
 * Groups tournament summaries by buy-in. GetGroup splits the tournament's stored buy-in into a net
 * buy-in and a rake, keeps the currency, and returns that struct as the group key.
 */
using System;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Common;
using Common;
namespace ZenreVex.DataView
{
    public class BuyInGroupPolicy : ITournamentSummaryGroupPolicy
    {
        #region ITournamentSummaryGroupPolicy Members

        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            
         	var buyinrake = new BuyinRake();
            // The stored buy-in includes the rake. For example, a buy-in of 11 with a rake of 1
            // gives BuyIn 10 and Rake 1, and BuyInTotal gives 11 again. Both parts stay null when
            // no buy-in is known.
            buyinrake.BuyIn = tournamentInfo.BuyIn.HasValue ? ((double)(tournamentInfo.BuyIn.Value - tournamentInfo.Rake.Value)).Rounded(2) : (double?)null;
            buyinrake.Rake = tournamentInfo.BuyIn.HasValue ? Math.Round(tournamentInfo.Rake.Value, 2) : (double?)null;
            buyinrake.Currency = tournamentInfo.Currency;

            return buyinrake;
        }

        #endregion
    }

    public struct BuyinRake : IHasCurrency
    {
        public double? BuyIn;
        public double? Rake;
        private Currencies _currency;

        public Currencies Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        /// <summary>
        /// This is null when either part is null, because lifted addition carries the null through.
        /// </summary>
        public double? BuyInTotal { get { return (BuyIn + Rake)?.Rounded(2); } }
    }
}
