/*
 * Tracks hand, VPIP and PFR counts for a player and exposes percentages that are computed once on
 * first read, so later changes to the counts are not reflected. Zero hands gives 100. Otherwise
 * the ratio is rounded to two places and then scaled, so 1 of 3 hands gives about 33.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class RegDefineStats
    {
        public NicknameRoom NicknameRoom;

        public int Hands;
        public int HandsVpip;
        public int HandsPfr;

        public double Vpip => lazyVpip.Value;
        public double Pfr => lazyPfr.Value;

        public Lazy<double> lazyPfr;
        Lazy<double> lazyVpip;

        public RegDefineStats()
        {
            lazyVpip = new Lazy<double>(CalculateVpip);
            lazyPfr = new Lazy<double>(CalculatePfr);
        }

        double CalculateVpip()
        {
            if (Hands == 0)
                return 100;

            return Math.Round((double)HandsVpip / Hands, 2) * 100;
        }

        double CalculatePfr()
        {
            if (Hands == 0)
                return 100;

            return Math.Round((double)HandsPfr / Hands, 2) * 100;
        }
    }
}
