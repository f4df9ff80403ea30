using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud.Entities
{
    /// <summary>
    /// This class is used to store essential info for showdown display in ShowdownHudView
    /// </summary>
    public class ShowdownHudInfo
    {
        /// <summary>
        /// Players hud infos
        /// </summary>
        private List<ShowdownSeatHudInfo> _seatInfos;

        /// <summary>
        /// Board
        /// </summary>
        private string _board;

        /// <summary>
        /// When built by FromHand, this holds only opponents with known pocket cards and is never
        /// empty.
        /// </summary>
        public List<ShowdownSeatHudInfo> SeatInfos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _seatInfos;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _seatInfos = value;
            }
        }

        /// <summary>
        /// When built by FromHand, this is the hand's board string as-is.
        /// </summary>
        public string Board
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _board;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _board = value;
            }
        }

        /// <summary>
        /// Parsed hand object
        /// </summary>
        private Hand _hand;

        /// <summary>
        /// Create instance of ShowdownHudInfo from parsed hand object, null if no opponent cards are known
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShowdownHudInfo FromHand(Hand hand)
        {
            if (hand is null == true) throw new ArgumentNullException(nameof(hand));

            // The hero is excluded, and players with null PocketCards are skipped, so only
            // opponents' shown hands appear.
            var returnValue = new ShowdownHudInfo
            {
                Board = hand.Board,
                SeatInfos = hand.Players
                                .Where(x => x.IsHero == false && x.PocketCards != null)
                                .Select(x => ShowdownSeatHudInfo.FromPlayer(x))
                                .ToList(),
                Hand = hand,
            };

            // Callers must handle null: there is no showdown info when no opponent cards are
            // known.
            if (returnValue.SeatInfos.Count == 0) return null;

            return returnValue;
        }

        /// <summary>
        /// Parsed hand object
        /// </summary>
        public Hand Hand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hand;
            }

            // The setter is private, so Hand is assigned only in FromHand's initializer.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _hand = value;
            }
        }
    }
}
