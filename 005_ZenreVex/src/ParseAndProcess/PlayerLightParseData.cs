using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player's preflop base counts in one hand, as kept in the players table: whether the
    /// player put money in voluntarily, raised, limped, and had the chance to.
    /// </summary>
    public class PlayerLightParseData
    {
        public string Nickname { get; set; }
        public bool VpipOpp { get; set; }
        public bool DidVpip { get; set; }
        public bool DidPfr { get; set; }
        public bool LimpOpp { get; set; }
        public bool DidLimp { get; set; }

        public override string ToString()
        {
            return Nickname;
        }

        /// <summary>
        /// Counts from a processed hand.
        /// </summary>
        public static PlayerLightParseData FromLivePlayerInfo(PlayerInHand player, Hand hand)
        {
            var preflopActions = hand.GetActionsOnStreet(Streets.Preflop);
            var firstAction = preflopActions?.FirstOrDefault(x => x.Nickname == player.Nickname);

            return new PlayerLightParseData
            {
                Nickname = player.Nickname,
                VpipOpp = firstAction != null,
                DidVpip = player.DidVpip,
                DidPfr = preflopActions?.Any(x => x.Nickname == player.Nickname && x.Type == ActionTypes.Raise) == true,
                LimpOpp = firstAction != null && firstAction.HadLimpOpportunity,
                DidLimp = firstAction != null && firstAction.IsLimp
            };
        }
    }
}
