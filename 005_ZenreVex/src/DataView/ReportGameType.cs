/*
 * Reduces a report hand to its game-type attributes and renders them as a short label. The label
 * carries limit type, stake, currency, straddle, table size and CAP/Fast tags. FromReportHandData
 * copies and derives the fields from ReportHandData, and ToString reads only this struct.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public struct ReportGameType
    {
        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;
        public int TableSize;
        public int BBAmount;
        public Currencies Currency;
        public bool HasStraddle;
        public bool IsOmaha;

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            var isTourney = data.IsTourney;

            var res = new ReportGameType();

            // No-limit is inferred as neither limit nor pot-limit rather than read from the data.
            res.IsNoLimit = !data.IsLimit && !data.IsPotLimit;
            res.IsLimit = data.IsLimit;
            res.IsPotLimit = data.IsPotLimit;
            res.IsCash = !isTourney;
            res.IsTourney = isTourney;
            res.IsCap = data.IsCap;
            res.IsZoom = data.IsZoom;
            // A hand that started with two players is labelled heads-up whatever the seat count,
            // e.g. two players at a 6-seat table give TableSize 2.
            res.TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize;
            res.BBAmount = data.BBAmount;
            res.Currency = data.Currency;
            res.HasStraddle = data.HasStraddle;
            res.IsOmaha = data.IsOmaha;

            return res;
        }

        public override string ToString()
        {
            string resString;

            // Branches are tried in the order limit, Omaha, other. A non-limit Omaha hand prints
            // as Omaha PL whatever IsPotLimit says. In the last branch IsLimit is already false,
            // so every non-no-limit hand prints PL, and a null interpolation adds nothing when
            // there is no straddle.
            if (IsLimit)
            {
                // Integer division by 100 truncates, e.g. BBAmount 250 prints 2 and 4 for the two
                // stakes.
                resString =
                    $"LIM {BBAmount / 100}{Currency.ToAbbreviation()}/{BBAmount / 100 * 2}{Currency.ToAbbreviation()}, {(TableSize == 2 ? "HU": TableSize + "max")}";
            }
            else if (IsOmaha)
                resString =
                    $"Omaha PL {BBAmount}{Currency.ToAbbreviation()}{(HasStraddle ? ", Straddle" : null)}, {(TableSize == 2 ? "HU": TableSize + "max")}";
            else
                resString =
                    $"{(IsNoLimit ? "NL " : IsLimit ? "LIM " : "PL ")}{BBAmount}{Currency.ToAbbreviation()}{(HasStraddle ? ", Straddle" : null)}, {(TableSize == 2 ? "HU": TableSize + "max")}";

            // Tags follow the table size, CAP before Fast, so a capped zoom 6-seat hand ends in
            // "6max, CAP, Fast".
            if (IsCap)
                resString += ", CAP";

            if (IsZoom)
                resString += ", Fast";

            return resString;
        }
    }
}
