/*
 * Turns table title strings into TableTitleData. RemoteTitleHelperPSOnce asks the server once
 * which parser type to use, creates it by name, and caches parsed results per title under a lock.
 * TableTitleParserPS and TableTitleDataHelperPAC derive the game flags, blinds and buy-ins by
 * matching substrings in the title text.
 */
using System;
using System.Collections.Generic;
using ClientServerCommon;
using Common;

namespace ZenreVex.Hud
{
    public class RemoteTitleHelperPSOnce : ITableTitleDataHelper
    {
        private readonly object _lock = new object();
        private ITableTitleDataHelper tableTitleDataHelper;
        /// <summary>
        /// Keyed by the exact title string; null results are not stored, so those titles are parsed
        /// again on the next call.
        /// </summary>
        private readonly Dictionary<string, TableTitleData> _cache = new Dictionary<string, TableTitleData>();

        public TableTitleData GetData(string tableTitle)
        {
            lock (_lock)
            {
                // The server is asked only until a helper exists; later calls reuse it for every
                // title.
                if (tableTitleDataHelper == null)
                {
                    var response = Workflow.Get<IEncryptedMessageSender>().RequestUntilConnected<TableTitleData>(
                        new TableTitleDataRequest { RoomId = 10, TableTitle = tableTitle },
                        new RemoteTableTitleDataConnectionLostObserver(tableTitle));
                    // On a license-limit response the response itself is returned and no helper is
                    // kept, so the next call asks the server again.
                    if (response.IsOutOfLicenseLimits)
                        return response;
                    // The type is looked up by the name the server sends, inside the
                    // ZenreVex.Hud namespace, and created with its parameterless constructor.
                    tableTitleDataHelper = (ITableTitleDataHelper) Activator.CreateInstance(
                        Type.GetType(string.Format("ZenreVex.Hud.{0}", response.TypeName)));
                }
                if (_cache.TryGetValue(tableTitle, out var tableTitleDataCached))
                    return tableTitleDataCached;
                if(tableTitleDataHelper == null)
                    throw new InvalidOperationException("undefined ttp");
                var tableTitleData = tableTitleDataHelper.GetData(tableTitle);
                if (tableTitleData != null)
                    _cache.Add(tableTitle, tableTitleData);
                return tableTitleData;
            }
        }
    }

    public class TableTitleParserPS : ITableTitleDataHelper
    {
        public TableTitleData GetData(string tableTitle)
        {
            var data = new TableTitleData
            {
                TableTitle = tableTitle,
                TableName = tableTitle.Substring(0, tableTitle.IndexOf("-", StringComparison.Ordinal) - 1),
                IsCap = tableTitle.Contains("CAP")
            };
           
            data.IsTourney = tableTitle.Contains("Tournament");
            data.IsZoom = tableTitle.Contains(" Zoom ");
            
            // Limit only when "Limit" or "FL" appears and no no-limit or pot-limit marker does, so
            // "No Limit" alone is not treated as limit.
            data.IsLimit = (tableTitle.Contains("Limit") || tableTitle.Contains("FL")) && !tableTitle.Contains("No Limit") && !tableTitle.Contains("Pot Limit") &&
                           !tableTitle.Contains("NL") && !tableTitle.Contains("PL");

            data.IsOmaha = tableTitle.Contains("Omaha");
            data.IsHoldem = !tableTitle.Contains("Omaha");


            data.IsPotLimit = tableTitle.Contains("Pot Limit");
            // Tourneys get only a buy-in and cash tables only a big blind; the other field keeps
            // its default.
            if (data.IsTourney)
                data.BuyinInCents = ParseBuyIn(tableTitle);
            else
                data.BBAmount = ParseBb(tableTitle, data.IsLimit);
            return data;
        }

        public int? ParseBuyIn(string tableTitle)
        {
            // Play-money and free events, and the listed titles outside satellites, count as zero
            // buy-in; "The Big $22" is fixed at 2200 cents.
            if (tableTitle.Contains("FPP") || tableTitle.Contains(" Points ") || tableTitle.Contains("Free "))
                return 0;
            var title = tableTitle.ToLower();
            if (tableTitle.Contains("The Big $22"))
                return 2200;
            var isSatellite = tableTitle.Contains(" Sat:");
            if (!isSatellite && title.Contains("sunday million"))
                return 0;
            if(!isSatellite && (title.Contains("sunday storm") || title.Contains("the big")))
                return 0;
            if (tableTitle.Contains(isSatellite ? "Sat:" : "$"))
            {
                var cost = tableTitle.ParseDouble(isSatellite ? "Sat" : "$");
                
                // Parsed costs above 5000 give 0; otherwise the cost becomes whole cents, e.g. 11
                // gives 1100.
                if(cost >5000) //bounty
                    return 0;
                return (int) (cost * 100);
            }
            return null;
        }

        public int ParseBb(string tableTitle, bool isLimit)
        {
            int bb;
            bb = (int) (tableTitle.ParseDouble("/") * 100);
            // Limit values are halved after converting to cents, e.g. a parsed 2.00 gives 200,
            // then 100.
            if (isLimit)
                bb /= 2;
            return bb;
        }
    }
    
    public class TableTitleDataHelperPAC : ITableTitleDataHelper
    {
        private static readonly List<string> IgnorCities = new List<string>()
        {
            "Carmen",
            "Apatzingan",
            "Frisco",
            "Porto",
            "Leganes",
            "Balakovo",
            "Le Mans"
        };

        public TableTitleData GetData(string tableTitle)
        {
            var data = new TableTitleData
            {
                TableTitle = tableTitle,
                IsLimit = tableTitle.Contains("FLH"),
                IsTourney = tableTitle.Contains("SNG") || tableTitle.StartsWith("Tour") || tableTitle.Contains("Sit & Go"),


                IsOmaha = tableTitle.Contains("PLO"),
                IsHoldem = !tableTitle.Contains("PLO")

            };
            if(data.IsTourney)
                data.BuyinInCents = tableTitle.ParseDouble() * (tableTitle.Contains("¢") ? 1 : 100);
            return data;
        }
    }
}
