using System;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One hand strength condition: the hand values accepted on each street and the board textures
    /// accepted on each street. A mask left at None accepts anything on its street.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
        [ProtoMember(1)]
        public HandValues FlopHandValueMask;

        [ProtoMember(2)]
        public HandValues TurnHandValueMask;

        [ProtoMember(3)]
        public HandValues RiverHandValueMask;

        [ProtoMember(4)]
        public FlopBoard FlopBoardMask;

        [ProtoMember(5)]
        public TurnBoard TurnBoardMask;

        [ProtoMember(6)]
        public RiverBoard RiverBoardMask;

        /// <summary>
        /// The cell asks for hand values, which a hand can only meet together with the board.
        /// </summary>
        public bool RequiresBoardHit => FlopHandValueMask != HandValues.None || TurnHandValueMask != HandValues.None || RiverHandValueMask != HandValues.None;

        /// <summary>
        /// The cell has no condition at all.
        /// </summary>
        public bool IsEmpty => !RequiresBoardHit && FlopBoardMask == FlopBoard.None && TurnBoardMask == TurnBoard.None && RiverBoardMask == RiverBoard.None;

        /// <summary>
        /// Latest street the cell has a condition on; null for an empty cell.
        /// </summary>
        public Streets? LastStreet()
        {
            if (RiverHandValueMask != HandValues.None || RiverBoardMask != RiverBoard.None)
                return Streets.River;
            if (TurnHandValueMask != HandValues.None || TurnBoardMask != TurnBoard.None)
                return Streets.Turn;
            if (FlopHandValueMask != HandValues.None || FlopBoardMask != FlopBoard.None)
                return Streets.Flop;

            return null;
        }

        public bool HasSameConditions(HandStrengthCardCell other)
        {
            return other != null
                && FlopHandValueMask == other.FlopHandValueMask
                && TurnHandValueMask == other.TurnHandValueMask
                && RiverHandValueMask == other.RiverHandValueMask
                && FlopBoardMask == other.FlopBoardMask
                && TurnBoardMask == other.TurnBoardMask
                && RiverBoardMask == other.RiverBoardMask;
        }
    }
}
