/*
 * Hand history converters with fixed values 1 to 5. The first three carry a Name attribute with a
 * display string; the last two have none.
 */
using System;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum HhConverters
    {
        [Name("PlanetConverter")]
        PlanetConverter = 1,

        [Name("KingsConverter")]
        KingsConverter = 2,

        [Name("PokerMaster Private Converter")]
        PokerMasterPrivateConverter = 3,

        PokerMasterHMObsoleteConverter = 4,

        PokerMasterHMConverter = 5,
    }
}
