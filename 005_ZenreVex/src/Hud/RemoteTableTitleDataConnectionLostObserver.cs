/*
 * A connection observer for a remote table title lookup that writes one line to the Hud log
 * session when the connection is lost and another when it is restored, each tagged with the table
 * title given to the constructor.
 */
using ClientServerCommon;
using Gurock.SmartInspect;
using ZenreVex.Common;


namespace ZenreVex.Hud
{
    public class RemoteTableTitleDataConnectionLostObserver : IConnectionObserver
    {
        public RemoteTableTitleDataConnectionLostObserver(string tableTitle)
        {
            this.tableTitle = tableTitle;
        }

        private readonly string tableTitle;


        public void OnConnectionLost()
        {
            ((Session) LogSessions.Hud).LogMessage("Connection lost while  remote parsing of tableTitleData = " +
                                                     tableTitle);
        }

        public void OnReconnected()
        {
            ((Session) LogSessions.Hud).LogMessage("Reconnected while  remote parsing of tableTitleData = " + tableTitle);
        }
    }
}
