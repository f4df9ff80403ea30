using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud.Entities
{
    /// <summary>
    /// This class is used to store essential info for showdown display of current seat info in ShowdownHudView
    /// </summary>
    public class ShowdownSeatHudInfo
    {
        /// <summary>
        /// Seat number
        /// </summary>
        private int _seatNmb;

        /// <summary>
        /// Cards
        /// </summary>
        private IPocketCards _cards;

        /// <summary>
        /// All in preflop equity
        /// </summary>
        private double? _allinEquity;

        /// <summary>
        /// Player Nickname
        /// </summary>
        private string _nickname;

        /// <summary>
        /// Seat number
        /// </summary>
        public int SeatNmb
        {
            // The setter is public, so the seat number can be changed after creation.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _seatNmb;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _seatNmb = value;
            }
        }

        /// <summary>
        /// Cards
        /// </summary>
        public IPocketCards Cards
        {
            // Holds the same IPocketCards reference the player has, not a copy.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _cards;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _cards = value;
            }
        }

        /// <summary>
        /// All in preflop equity
        /// </summary>
        public double? AllinEquity
        {
            // Copied from WinAllInChance at creation. Later changes on the player do not show up
            // here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _allinEquity;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _allinEquity = value;
            }
        }

        /// <summary>
        /// Player Nickname
        /// </summary>
        public string Nickname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _nickname;
            }

            // The setter is private, so only FromPlayer sets the nickname, and it stays fixed
            // after creation.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _nickname = value;
            }
        }

        /// <summary>
        /// Create instance of ShowdownSeatHudInfo from PlayerInHand object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShowdownSeatHudInfo FromPlayer(PlayerInHand player)
        {
            // Null throws. FromHand only passes players whose PocketCards are not null.
            if (player is null == true) throw new ArgumentNullException(nameof(player));

            // Seat number, equity and nickname are copied at this moment. Values set on the player
            // later do not flow through.
            return new ShowdownSeatHudInfo()
            {
                SeatNmb = player.SeatNmb,
                Cards = player.PocketCards,
                AllinEquity = player.WinAllInChance,
                Nickname = player.Nickname
            };
        }
    }
}
