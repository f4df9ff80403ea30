using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Builds win graph data from a player's hands: running totals of net won, won at and without
    /// showdown and all-in EV, one point per step of hands, scaled to fractions of the plot.
    /// </summary>
    public static class WinGraphHelper
    {
        /// <summary>
        /// Running totals after the given hands, in the graph's units. Currency amounts are in
        /// hundredths (cents) of the unit's currency, chips are raw and big blinds are big blinds.
        /// </summary>
        private struct Totals
        {
            public double AmountWon;
            public double AmountWonAtSd;
            public double AmountWonWithoutSd;
            public double AllinEv;
        }

        /// <summary>
        /// Hands are taken in date order. The first point is the origin, the last one holds the
        /// totals of all hands, and at most maxPointsCount points lie in between. Amount range and
        /// points are in hundredths for currency units (see Totals); X of a point is its hand count
        /// divided by the number of hands, and Y is 0 at the range's top and 1 at its bottom.
        /// </summary>
        public static WinGraphViewData GetWinGraphViewData(List<ReportHandData> graphPointDatas, WinGraphOptions options,
            out WinGraphSummary summary, int maxPointsCount)
        {
            var hands = graphPointDatas.OrderBy(x => x.Date).ToList();
            var units = options.AmountUnits;
            var handsCount = hands.Count;

            summary = GetSummary(hands);

            // Every hand is summed, but only every step-th total becomes a point.
            var step = Math.Max(1, (int)Math.Ceiling(handsCount / (double)Math.Max(1, maxPointsCount)));

            var rawPoints = new List<KeyValuePair<int, Totals>> { new KeyValuePair<int, Totals>(0, new Totals()) };
            var totals = new Totals();
            for (var i = 0; i < handsCount; i++)
            {
                var hand = hands[i];
                var won = ToUnits(hand.AmountWon, hand, units);
                totals.AmountWon += won;
                totals.AllinEv += ToUnits(hand.AmountWon + hand.AllInEvDiff, hand, units);
                if (hand.WentToSd)
                    totals.AmountWonAtSd += won;
                else
                    totals.AmountWonWithoutSd += won;

                if ((i + 1) % step == 0 || i == handsCount - 1)
                    rawPoints.Add(new KeyValuePair<int, Totals>(i + 1, totals));
            }

            // The range always holds zero, so the zero line is on the plot.
            double min = 0, max = 0;
            foreach (var point in rawPoints)
            {
                foreach (var value in ShownValues(point.Value, options))
                {
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }
            }

            if (max - min < 1e-9)
                max = min + 1;

            var amountRange = new Range(min, max);

            var points = rawPoints.Select(x => new WinGraphPoint
            {
                X = handsCount == 0 ? 0 : x.Key / (double)handsCount,
                AmountWon = ToFraction(x.Value.AmountWon, min, max),
                AmountWonAtSd = ToFraction(x.Value.AmountWonAtSd, min, max),
                AmountWonWithoutSd = ToFraction(x.Value.AmountWonWithoutSd, min, max),
                AllinEv = ToFraction(x.Value.AllinEv, min, max)
            }).ToList();

            var isCurrency = units.IsCurrency();

            return new WinGraphViewData
            {
                WinGraphPoints = points,
                AmountRange = amountRange,
                HandsCount = handsCount,
                VerticalGridLines = GetGridLines(0, Math.Max(1, handsCount), false, 1),
                HorizontalGridLines = GetGridLines(min, max, true, isCurrency ? 100 : 1)
            };
        }

        /// <summary>
        /// A value rounded to the given number of decimals, with thousands shortened to "k" and
        /// millions to "M", prefixed with the units. For example 1520.3 gives "1.52k".
        /// </summary>
        public static string GetTitle(double value, int precision = 0, string units = null)
        {
            var abs = Math.Abs(value);
            string text;
            if (abs >= 1000000)
                text = Math.Round(value / 1000000, Math.Max(precision, 2)).ToString(CultureInfo.InvariantCulture) + "M";
            else if (abs >= 10000)
                text = Math.Round(value / 1000, Math.Max(precision, 2)).ToString(CultureInfo.InvariantCulture) + "k";
            else
                text = Math.Round(value, precision).ToString(CultureInfo.InvariantCulture);

            return units + text;
        }

        /// <summary>
        /// Totals of the hands: dates, time played (gaps under HandsFlowHelper.MinInactiveInterval),
        /// net won in the main currency (chips for tournaments) and bb/100.
        /// </summary>
        public static WinGraphSummary GetSummary(List<ReportHandData> hands)
        {
            var summary = new WinGraphSummary
            {
                HandsCount = hands.Count
            };

            if (hands.Count == 0)
                return summary;

            var isTourney = hands[0].IsTourney;
            var mainCurrency = ConfigCurrencies.I.MainCurrency;
            summary.AmountUnits = isTourney ? AmountUnits.Chip : mainCurrency.ToAmountUnits();
            summary.DateStarts = hands.First().Date;
            summary.DateEnds = hands.Last().Date;

            double amountWonInBb = 0;
            foreach (var hand in hands)
            {
                if (isTourney)
                {
                    summary.NetWon += hand.AmountWon;
                    summary.EvNetWon += hand.AmountWon + hand.AllInEvDiff;
                }
                else
                {
                    summary.NetWon += hand.AmountWon.ConvertCurrencies(hand.Currency, mainCurrency) / 100.0;
                    summary.EvNetWon += (hand.AmountWon + hand.AllInEvDiff).ConvertCurrencies(hand.Currency, mainCurrency) / 100.0;
                }

                amountWonInBb += hand.AmountWonInBb;
            }

            summary.WinRateBb100 = (amountWonInBb * 100.0 / hands.Count).Rounded(2);

            TimeSpan timePlayed;
            var averageTables = HandsFlowHelper.GetAveragePlayedTables(hands, out timePlayed);
            summary.TimePlayed = timePlayed;
            if (!double.IsNaN(averageTables) && !double.IsInfinity(averageTables))
                summary.TablesCountAverage = averageTables.Rounded(2);
            if (timePlayed.TotalHours > 0)
                summary.HandsPerHour = (int)Math.Round(hands.Count / timePlayed.TotalHours);

            return summary;
        }

        private static double ToUnits(int amount, ReportHandData hand, AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.BigBlind:
                    return amount / (double)hand.BBAmount;
                case AmountUnits.Chip:
                    return amount;
                default:
                    // Cash amounts are stored in hundredths of the hand's currency.
                    return hand.IsTourney ? amount : amount.ConvertCurrencies(hand.Currency, units.ToCurrencyOrCatch());
            }
        }

        private static IEnumerable<double> ShownValues(Totals totals, WinGraphOptions options)
        {
            if (options.IsNetWonShown)
                yield return totals.AmountWon;
            if (options.IsWonAtSdShown)
                yield return totals.AmountWonAtSd;
            if (options.IsWonWithoutSdShown)
                yield return totals.AmountWonWithoutSd;
            if (options.IsAllinEvShown)
                yield return totals.AllinEv;
        }

        private static double ToFraction(double value, double min, double max)
        {
            return 1 - (value - min) / (max - min);
        }

        /// <summary>
        /// Lines at round values between min and max (steps of 1, 2 or 5 times a power of ten, 4
        /// to 10 lines). For amounts the offset is measured from the top (max) and the zero line
        /// is the main axis; titles are the value divided by titleDivider.
        /// </summary>
        public static List<GraphGridLineData> GetGridLines(double min, double max, bool isAmountAxis, double titleDivider)
        {
            var lines = new List<GraphGridLineData>();
            var width = max - min;
            if (width <= 0)
                return lines;

            var rawStep = width / 5;
            var magnitude = Math.Pow(10, Math.Floor(Math.Log10(rawStep)));
            var step = magnitude;
            foreach (var multiplier in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                step = magnitude * multiplier;
                if (width / step <= 8)
                    break;
            }

            if (!isAmountAxis)
                step = Math.Max(1, Math.Round(step));

            for (var value = Math.Ceiling(min / step) * step; value <= max + step * 1e-9; value += step)
            {
                var offset = isAmountAxis ? 1 - (value - min) / width : (value - min) / width;
                lines.Add(new GraphGridLineData
                {
                    Offset = offset,
                    Title = GetTitle(value / titleDivider),
                    IsMainAxe = Math.Abs(value) < step * 1e-9
                });
            }

            return lines;
        }
    }
}
