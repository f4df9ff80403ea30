using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Gives the table title parser of a room, or null for rooms whose titles are not parsed.
    /// PokerStars titles are parsed by the parser the licence server names; without a licence
    /// answer from the server the client's own PokerStars parser is used.
    /// </summary>
    public static class TableTitleDataHelperFactory
    {
        public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.PokerStarsEs:
                    var remoteHelper = Workflow.Get<RemoteTitleHelperPSOnce>();
                    if (remoteHelper != null && LicenseProvider.LicenseInfoAnswer != null)
                        return remoteHelper;
                    return new TableTitleParserPS();
                case Rooms.IPoker:
                    return new TableTitleParserIPoker();
                case Rooms.Pacific:
                    return new TableTitleDataHelperPAC();
                default:
                    return null;
            }
        }
    }
}
