/*
 * Cash session view model for the current session, built the same way as the base
 * CashSessionViewModel.
 */
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class CurrentCashSessionViewModel : CashSessionViewModel
    {
        public CurrentCashSessionViewModel(CashSession cashSession, IPlayersProvider players) : base(cashSession, players)
        {

        }
    }
}
