/*
 * Static checks that decide, from a hand, a subscription and a trial, whether the HUD,
 * hand-history saving, mining import, dynamics and license hits are permitted. Most checks return
 * true first for a trial that is active and whose end is still after the local clock. Otherwise
 * they need a subscription whose DateEnds is later than DateTime.Now, then apply feature flags.
 * Each check reads the clock again on every call, so the same inputs can give a different answer
 * once an end date passes.
 */
using System;
using ClientServerCommon;
using ZenreVex.Live;
using System.Runtime.CompilerServices;
using Hand = ZenreVex.ParseAndProcess.Hand;

namespace ZenreVex;
public class PokerMasterLicenseProvider
{
    public static PokerMasterLicenseAnswer PokerMasterLicenseAnswer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsHudAllowed(HandInfo hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
        if (hand == null)
        {
            throw new ArgumentNullException("hand");
        }

        if (hand.IsTourney)
        {
            return true;
        }

        if (trial != null && trial.IsActive && DateTime.Now < trial.DateEnds)
        {
            return true;
        }

        // A straddle replaces the big blind as the stake measure: with a big blind of 2, a
        // straddle of 4 and a cap of 2, the result is false.
        double bigBlind = hand.HasStraddle ? hand.Straddle : hand.BBAmount;
        if (license == null || !(license.DateEnds > DateTime.Now))
        {
            return false;
        }

        // int.MaxValue in NlCashMaxBb is treated as no stake cap.
        if (license.NlCashMaxBb == int.MaxValue)
        {
            return true;
        }

        return bigBlind <= license.NlCashMaxBb;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsHhSavingAllowed(HandInfo hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
        if (hand == null)
        {
            throw new ArgumentNullException("hand");
        }

        // Unlike the other trial checks, this one also needs the trial to allow manual mining.
        if (trial != null && trial.IsActive && trial.IsManualMiningAllowed && trial.DateEnds > DateTime.Now)
        {
            return true;
        }

        if (license == null || !(license.DateEnds > DateTime.Now))
        {
            return false;
        }

        // Hands with the hero are always saved under a valid subscription. Hands without the hero
        // depend on the manual mining flag.
        if (hand.HasHero)
        {
            return true;
        }

        return license.IsManualMiningEnabled;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsMiningImportAllowed(PokerMasterSubscriptionInfo license, PokerMasterSubscriptionInfo trial)
    {
        return license != null && license.IsManualMiningEnabled && license.DateEnds > DateTime.Now;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsDynamicsEnabled(PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
        if (trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
        {
            return true;
        }

        if (license == null || !license.IsDynamicsEnabled)
        {
            return false;
        }

        return license.DateEnds > DateTime.Now;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HitsLicense(Hand hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
        if (trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
        {
            return true;
        }

        // This check alone also requires the subscription's IsActive flag.
        if (license == null || !license.IsActive || !(license.DateEnds > DateTime.Now))
        {
            return false;
        }

        if (!hand.HasHero)
        {
            return license.IsManualMiningEnabled;
        }

        return true;
    }
}
