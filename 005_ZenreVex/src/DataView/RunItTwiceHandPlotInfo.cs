/*
 * Copies the street, base board and two card runs of a run-it-twice board into a
 * protobuf-serializable object. FromRunItTwiceBoard maps each source property to exactly one
 * field.
 */
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class RunItTwiceHandPlotInfo
    {
        #region static

        public static RunItTwiceHandPlotInfo FromRunItTwiceBoard(ParseAndProcess.RunItTwiceBoard board)
        {
            return new RunItTwiceHandPlotInfo()
            {
                BaseBoard = board.BaseBoard,
                Street = board.RunItTwiceStreet,
                FirstRunCards = board.RunnedCards1,
                SecondRunCards = board.RunnedCards2
            };
        }
        #endregion
        #region Constructors

        #endregion

        #region Problem&Questions

        /// <summary>
        /// Tags 1 to 4 fix the serialized layout. Renumbering them makes data written with the old
        /// tags load into the wrong fields.
        /// </summary>
        [ProtoMember(1)]
        public Streets Street;
        [ProtoMember(2)]
        public string FirstRunCards;
        [ProtoMember(3)]
        public string SecondRunCards;
        [ProtoMember(4)]
        public string BaseBoard;

        #endregion
    }
}
