using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand of a preflop diagram: the cell (0..168) of the player's hole cards and how the
    /// hand went.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PreflopCellHandData
    {
        [ProtoMember(1)]
        public byte CellNmb;

        [ProtoMember(2)]
        public int HandId;

        [ProtoMember(3)]
        public bool IsVsHero;

        /// <summary>
        /// Date the hand was played, as a day number (DateTime.ToDateHash).
        /// </summary>
        [ProtoMember(4)]
        public int DatePlayed;

        /// <summary>
        /// The player raised (true) or called (false) with the hand.
        /// </summary>
        [ProtoMember(5)]
        public bool StoresRaisedHand;

        [ProtoMember(6)]
        public int BetSizingId;

        [ProtoMember(7)]
        public double ActionProfit;

        /// <summary>
        /// A villain raised or bet after the player's action.
        /// </summary>
        [ProtoMember(8)]
        public bool FacedRaiseOrBet;

        [ProtoMember(9)]
        public byte HeroId;

        public PreflopCellHandData()
        {
        }

        public PreflopCellHandData(byte cellNmb, int handId, bool isVsHero, int datePlayed, bool storesRaisedHand, int betSizingId, double actionProfit, bool facedRaiseOrBet, byte heroId)
        {
            CellNmb = cellNmb;
            HandId = handId;
            IsVsHero = isVsHero;
            DatePlayed = datePlayed;
            StoresRaisedHand = storesRaisedHand;
            BetSizingId = betSizingId;
            ActionProfit = actionProfit;
            FacedRaiseOrBet = facedRaiseOrBet;
            HeroId = heroId;
        }
    }
}
