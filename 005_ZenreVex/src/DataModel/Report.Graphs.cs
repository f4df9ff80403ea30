/*
 * Folds per-hand poker results into cumulative points for a win graph and reads them back in the
 * units a chart asks for. WinGraphVector is an immutable-style struct: adding a ReportHandData
 * returns a new vector with that hand counted, adding two vectors merges their totals, and
 * subtracting gives what happened between two points. Each amount is tracked twice, once converted
 * with InMainCurrency and once divided by the hand's big blind, and every hand also lands in
 * exactly one showdown bucket. The unit and Min/Max helpers then pick the chip, big-blind or
 * currency-converted figures that WinGraphOptions selects.
 */
using System;
using Common;
using ZenreVex.Config;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Plain record of integer totals for one dated interval, each amount kept in chips and in big
    /// blinds; no logic is attached to it here.
    /// </summary>
    public class GraphIntervalData
    {
        public DateTime Date;
        public int HandsCount { get; set; }
        public int AmountWon { get; set; }
        public int AmountWonWithoutSD { get; set; }
        public int AmountWonOnSD { get; set; }
        public int AllInEv { get; set; }
        public int AmountWonInBB { get; set; }
        public int AmountWonWithoutSDInBB { get; set; }
        public int AmountWonOnSDInBB { get; set; }
        public int AllInEvInBB { get; set; }
    }

    /// <summary>
    /// A value type, so the operators never change their operands and always build a fresh vector
    /// that the caller must keep.
    /// </summary>
    public struct WinGraphVector: IEquatable<WinGraphVector>
    {
        /// <summary>
        /// Only the vector-to-vector operators combine Period and TimePlayed; the subtraction
        /// operator also uses Period to scale HandsCount.
        /// </summary>
        public TimeSpan Period;
        public int HandsCount;

        /// <summary>Net Won in Chips</summary>
        public double AmountWon;

        /// <summary>Net Won at SD in Chips</summary>
        public double AmountWonAtSD;

        /// <summary>Net Won without SD in Chips</summary>
        public double AmountWonWithoutSD;

        /// <summary>Equity won</summary>
        public double AllinEV;

        /// <summary>Net Won in BB</summary>
        public double AmountWonInBB;

        /// <summary>Net Won at SD in BB</summary>
        public double AmountWonAtSDInBB;

        /// <summary>Net Won without SD in BB</summary>
        public double AmountWonWithoutSDInBB;

        /// <summary>Equity won in BB</summary>
        public double AllinEVInBB;

        public TimeSpan TimePlayed;

        /// <summary>
        /// Prints only the hand count and chip amount, not the big-blind or showdown figures.
        /// </summary>
        public override string ToString() => $"{HandsCount}; {AmountWon};";

        /// <summary>
        /// Adds one hand to a running total and counts it as exactly one more hand. For example, a
        /// hand with AmountWon 150, BBAmount 50 and AllInEvDiff -50 adds 3 to AmountWonInBB and 3 +
        /// (-1) = 2 to AllinEVInBB.
        /// </summary>
        public static WinGraphVector operator +(WinGraphVector vector, ReportHandData data)
        {
            double winAmount = data.AmountWon.InMainCurrency(data.Currency);
            // The big-blind figure divides the raw AmountWon rather than the converted winAmount,
            // so it stays in the hand's own stake units whatever its currency.
            double bbWinAmount = (double)data.AmountWon / data.BBAmount;
            WinGraphVector ret = new WinGraphVector()
            {
                HandsCount = vector.HandsCount + 1,
                AmountWon = vector.AmountWon + winAmount,
                AmountWonInBB = vector.AmountWonInBB + bbWinAmount,
                AmountWonAtSD = vector.AmountWonAtSD,
                AmountWonWithoutSD = vector.AmountWonWithoutSD,
                AmountWonAtSDInBB = vector.AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB,
                AllinEV = vector.AllinEV + winAmount + data.AllInEvDiff.InMainCurrency(data.Currency),
                AllinEVInBB = vector.AllinEVInBB + bbWinAmount + (double)data.AllInEvDiff / data.BBAmount,
            };

            // Each hand goes to either the showdown or the non-showdown bucket, never both. As a
            // result, AtSD plus WithoutSD moves by the same amount as AmountWon, in both units.
            if (data.WentToSd)
            {
                ret.AmountWonAtSD += winAmount;
                ret.AmountWonAtSDInBB += bbWinAmount;
            }
            else
            {
                ret.AmountWonWithoutSD += winAmount;
                ret.AmountWonWithoutSDInBB += bbWinAmount;
            }

            return ret;
        }

        /// <summary>
        /// Field-by-field sum, including Period and TimePlayed, for merging two partial totals.
        /// </summary>
        public static WinGraphVector operator +(WinGraphVector vector1, WinGraphVector vector2) =>
            new WinGraphVector()
            {
                Period = vector1.Period + vector2.Period,
                HandsCount = vector1.HandsCount + vector2.HandsCount,
                AmountWon = vector1.AmountWon + vector2.AmountWon,
                AmountWonAtSD = vector1.AmountWonAtSD + vector2.AmountWonAtSD,
                AmountWonWithoutSD = vector1.AmountWonWithoutSD + vector2.AmountWonWithoutSD,
                AllinEV = vector1.AllinEV + vector2.AllinEV,

                AmountWonInBB = vector1.AmountWonInBB + vector2.AmountWonInBB,
                AmountWonAtSDInBB = vector1.AmountWonAtSDInBB + vector2.AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = vector1.AmountWonWithoutSDInBB + vector2.AmountWonWithoutSDInBB,
                AllinEVInBB = vector1.AllinEVInBB + vector2.AllinEVInBB,
                TimePlayed = vector1.TimePlayed + vector2.TimePlayed,
            };

        /// <summary>
        /// Gives the part of vector1 not covered by vector2 and throws if the resulting Period
        /// would be negative.
        /// </summary>
        public static WinGraphVector operator -(WinGraphVector vector1, WinGraphVector vector2)
        {
            if (vector1.Period < vector2.Period)
                throw new InvalidOperationException($"{nameof(WinGraphVector)} can't has negative {nameof(WinGraphVector.Period)}" );

            // HandsCount is scaled by the share of vector1's period that remains rather than
            // subtracted. For example, 10 hands over 60 minutes minus 15 minutes gives 10 × 45/60
            // = 7.5, which Math.Round's default to-even rounding turns into 8. A count of 1 is
            // kept as 1.
            return new WinGraphVector()
            {
                Period = vector1.Period - vector2.Period,
                HandsCount = vector1.HandsCount == 1 ? 1 : (int)Math.Round(vector1.HandsCount * (vector1.Period - vector2.Period).Divide(vector1.Period)),
                AmountWon = vector1.AmountWon - vector2.AmountWon,
                AmountWonAtSD = vector1.AmountWonAtSD - vector2.AmountWonAtSD,
                AmountWonWithoutSD = vector1.AmountWonWithoutSD - vector2.AmountWonWithoutSD,
                AllinEV = vector1.AllinEV - vector2.AllinEV,

                AmountWonInBB = vector1.AmountWonInBB - vector2.AmountWonInBB,
                AmountWonAtSDInBB = vector1.AmountWonAtSDInBB - vector2.AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = vector1.AmountWonWithoutSDInBB - vector2.AmountWonWithoutSDInBB,
                AllinEVInBB = vector1.AllinEVInBB - vector2.AllinEVInBB,
                TimePlayed = vector1.TimePlayed - vector2.TimePlayed,
            };
        }

        /// <summary>
        /// Period, HandsCount and TimePlayed must match exactly, while the double amounts only need
        /// to pass IsAlmostEqual, so rounding noise from repeated additions does not break
        /// equality.
        /// </summary>
        public bool Equals(WinGraphVector other) =>
            Period.Equals(other.Period)
            && HandsCount == other.HandsCount
            && AmountWon.IsAlmostEqual(other.AmountWon)
            && AmountWonAtSD.IsAlmostEqual(other.AmountWonAtSD)
            && AmountWonWithoutSD.IsAlmostEqual(other.AmountWonWithoutSD)
            && AllinEV.IsAlmostEqual(other.AllinEV)

            && AmountWonInBB.IsAlmostEqual(other.AmountWonInBB)
            && AmountWonAtSDInBB.IsAlmostEqual(other.AmountWonAtSDInBB)
            && AmountWonWithoutSDInBB.IsAlmostEqual(other.AmountWonWithoutSDInBB)
            && AllinEVInBB.IsAlmostEqual(other.AllinEVInBB)
            && TimePlayed.Equals(other.TimePlayed);

        /// <summary>
        /// Chips and big blinds return the stored totals directly. Any other unit is converted from
        /// the configured main currency into that unit's currency and then divided by 100.
        /// </summary>
        public double AmountWonInUnits(AmountUnits units)
        {
            if (units == AmountUnits.Chip)
                return AmountWon;

            if (units == AmountUnits.BigBlind)
                return AmountWonInBB;

            return AmountWon.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch()) / 100;
        }

        /// <summary>
        /// Same unit selection as AmountWonInUnits, applied to the all-in EV totals.
        /// </summary>
        public double AllInEvInUnits(AmountUnits units)
        {
            if (units == AmountUnits.Chip)
                return AllinEV;

            if (units == AmountUnits.BigBlind)
                return AllinEVInBB;

            return AllinEV.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch()) / 100;
        }

        /// <summary>
        /// Unlike the instance methods, this has no big-blind branch and does not divide by 100.
        /// Every unit other than Chip goes through ToCurrencyOrCatch and ConvertCurrencies.
        /// </summary>
        public static double ToUnits(double value, AmountUnits units)
        {
            if (units == AmountUnits.Chip)
                return value;

            return value.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch());
        }

        /// <summary>
        /// Hidden series are replaced by double.MinValue so they cannot exceed a shown series. In
        /// the currency branch only the chosen maximum is converted, without the division by 100
        /// used by AmountWonInUnits.
        /// </summary>
        public double MaxAmount(WinGraphOptions options)
        {
            if (options.AmountUnits == AmountUnits.BigBlind)
                return ComparisonHelper.Max(
                    options.IsNetWonShown ? AmountWonInBB : double.MinValue,
                    options.IsWonAtSdShown ? AmountWonAtSDInBB : double.MinValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB : double.MinValue,
                    options.IsAllinEvShown ? AllinEVInBB : double.MinValue);

            if (options.AmountUnits == AmountUnits.Chip)
                return ComparisonHelper.Max(
                    options.IsNetWonShown ? AmountWon : double.MinValue,
                    options.IsWonAtSdShown ? AmountWonAtSD : double.MinValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MinValue,
                    options.IsAllinEvShown ? AllinEV : double.MinValue);

            return ComparisonHelper.Max(options.IsNetWonShown ? AmountWon : double.MinValue,
                    options.IsWonAtSdShown ? AmountWonAtSD : double.MinValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MinValue,
                    options.IsAllinEvShown ? AllinEV : double.MinValue)
                .ConvertCurrencies(ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrencyOrCatch());
        }

        /// <summary>
        /// Mirror of MaxAmount: hidden series become double.MaxValue so they cannot undercut a
        /// shown series, and only the chosen minimum is converted for currency units.
        /// </summary>
        public double MinAmount(WinGraphOptions options)
        {
            if (options.AmountUnits == AmountUnits.BigBlind)
                return ComparisonHelper.Min(
                    options.IsNetWonShown ? AmountWonInBB : double.MaxValue,
                    options.IsWonAtSdShown ? AmountWonAtSDInBB : double.MaxValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB : double.MaxValue,
                    options.IsAllinEvShown ? AllinEVInBB : double.MaxValue);

            if (options.AmountUnits == AmountUnits.Chip)
                return ComparisonHelper.Min(
                    options.IsNetWonShown ? AmountWon : double.MaxValue,
                    options.IsWonAtSdShown ? AmountWonAtSD : double.MaxValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MaxValue,
                    options.IsAllinEvShown ? AllinEV : double.MaxValue);

            return ComparisonHelper.Min(options.IsNetWonShown ? AmountWon : double.MaxValue,
                    options.IsWonAtSdShown ? AmountWonAtSD : double.MaxValue,
                    options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MaxValue,
                    options.IsAllinEvShown ? AllinEV : double.MaxValue)
                .ConvertCurrencies(ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrencyOrCatch());
        }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class HandP
    {
    }
}
