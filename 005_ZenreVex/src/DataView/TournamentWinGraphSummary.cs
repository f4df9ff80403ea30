/*
 * Accumulates prize and buy-in totals, a tournament count and a running ROI for one date range and
 * currency. IncrementWinnings is the only code that changes these values, since their setters are
 * private. NetWon and RoiInPercents are recomputed from the stored values on every read.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    public class TournamentWinGraphSummary
    {
        private DateTime _dateStarts;
        public DateTime DateStarts
        {
            get
            {
                return _dateStarts;
            }
            set
            {
                _dateStarts = value;
            }
        }
        private DateTime _dateEnds;
        public DateTime DateEnds
        {
            get
            {
                return _dateEnds;
            }
            set
            {
                _dateEnds = value;
            }
        }
        private int _tournamentsCount;
        public int TournamentsCount
        {
            get
            {
                return _tournamentsCount;
            }
            private set
            {
                _tournamentsCount = value;
            }
        }
        private double _prizes;
        public double Prizes
        {
            get
            {
                return _prizes;
            }
            private set
            {
                _prizes = value;
            }
        }
        private double _buyIns;
        public double BuyIns
        {
            get
            {
                return _buyIns;
            }
            private set
            {
                _buyIns = value;
            }
        }
        private double _roi;
        public double Roi
        {
            get
            {
                return _roi;
            }
            private set
            {
                _roi = value;
            }
        }
        public double RoiInPercents
        {
            get
            {
                // Roi is a fraction, so for example 1.25 becomes 125 before Rounded(2) is applied.
                return (this.Roi * 100d).Rounded(2);
            }
        }
        public double NetWon
        {
            get
            {
                // For example, prizes of 30 against buy-ins of 20 give a NetWon of 10.
                return this.Prizes - this.BuyIns;
            }
        }
        private Currencies _currency;
        public Currencies Currency
        {
            get
            {
                return _currency;
            }
            set
            {
                _currency = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementWinnings(double prize, double buyins)
        {
            this.Prizes += prize;
            this.BuyIns += buyins;
            // Free entries skip the ratio so nothing is divided by zero, but they still add to the
            // prizes and the count.
            if (buyins > 0d)
            {
                // Keeps Roi as a running mean of per-tournament (prize - buyins) / buyins,
                // weighted by the count before it is incremented. For example, Roi 0.5 after one
                // tournament plus a prize of 30 on buy-ins of 10 gives (0.5*1 + 2) / 2 = 1.25.
                this.Roi = (this.Roi * (this.TournamentsCount) + (prize - buyins) / buyins) / (this.TournamentsCount + 1);
            }
            var tc = this.TournamentsCount;
            this.TournamentsCount = tc + 1;
        }
    }
}
