using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Where one seat's parts lie in a replayer profile. Every point is a fraction of the replayer
    /// size (x of the width, y of the height), e.g. X 0.25 in a replayer 800 wide is 200.
    /// </summary>
    public class ReplayerProfileSeatData
    {
        /// <summary>
        /// Top-left corner of the seat box (nickname and stack).
        /// </summary>
        public Point SeatPosition { get; set; }

        public Point HiddenHoldemCard1 { get; set; }
        public Point HiddenHoldemCard2 { get; set; }

        public Point HiddenOmahaCard1 { get; set; }
        public Point HiddenOmahaCard2 { get; set; }
        public Point HiddenOmahaCard3 { get; set; }
        public Point HiddenOmahaCard4 { get; set; }

        public Point ShownHoldemCard1 { get; set; }
        public Point ShownHoldemCard2 { get; set; }

        public Point ShownOmahaCard1 { get; set; }
        public Point ShownOmahaCard2 { get; set; }
        public Point ShownOmahaCard3 { get; set; }
        public Point ShownOmahaCard4 { get; set; }

        public Point DealerChipPosition { get; set; }

        /// <summary>
        /// Bottom-left corner of the seat's bet chips.
        /// </summary>
        public Point ChipsLeftBottomCorner { get; set; }

        public Point ColorMarkerTopLeft { get; set; }
    }
}
