/*
 * Declares an initializer with an empty body and a plain data holder made of a nickname and five
 * boolean flags, none of which carry behavior.
 */
using System.Windows;
using static Common.Workflow;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class DataModelModule
    {
        public void Initialize()
        {
            
        }
    }

    public class PlayerBaseStatsData
    {
        public string Nickname;
        public bool DidVpip;
        public bool DidPfr;
        public bool VpipOpp;
        public bool DidLimp;
        public bool LimpOpp;
    }
}
