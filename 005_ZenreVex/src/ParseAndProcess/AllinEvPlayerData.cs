using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A showdown player's cards and, once calculated, the share of the pots the player was
    /// expected to win. The results are also written to the player the data was made from.
    /// </summary>
    public class AllinEvPlayerData
    {
        private readonly PlayerInHand _player;
        private double _allinEv;
        private double _winChance;

        public AllinEvPlayerData(PlayerInHand player)
        {
            _player = player;
            Nickname = player.Nickname;
            Cards = player.PocketCards;
        }

        public string Nickname { get; set; }

        /// <summary>
        /// The player's id in the hand, which is the nickname.
        /// </summary>
        public string PlrSid => Nickname;

        public IPocketCards Cards { get; set; }

        /// <summary>
        /// Evaluator mask of the hole cards.
        /// </summary>
        public ulong CardsNum { get; set; }

        public double AllinEv
        {
            get { return _allinEv; }
            set
            {
                _allinEv = value;
                if (_player != null)
                    _player.AllInEvInHand = value;
            }
        }

        /// <summary>
        /// Percent, 0 to 100.
        /// </summary>
        public double WinChance
        {
            get { return _winChance; }
            set
            {
                _winChance = value;
                if (_player != null)
                    _player.WinAllInChance = value;
            }
        }
    }
}
