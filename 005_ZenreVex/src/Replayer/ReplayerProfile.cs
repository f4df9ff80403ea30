using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The look of the replayer table: where seats, cards, board, pot and chips lie, card and chip
    /// sizes, fonts and the chip denominations. Positions and sizes are fractions of the replayer
    /// size (x and widths of the width, y of the height), so the table scales with the window.
    /// A profile is known by RootDir; the one chosen for a room is kept in
    /// ConfigReplayer.ReplayersForRooms.
    /// </summary>
    public class ReplayerProfile
    {
        /// <summary>
        /// Height to width of the replayer the default layout is laid out for.
        /// </summary>
        private const double LayoutAspectRatio = 0.7;

        private static readonly Point TableCenter = new Point(0.5, 0.45);
        private const double SeatsRadiusX = 0.40;
        private const double SeatsRadiusY = 0.36;

        private readonly Dictionary<int, List<ReplayerProfileSeatData>> _seatsByTableSize = new Dictionary<int, List<ReplayerProfileSeatData>>();

        /// <summary>
        /// The built-in table: seats on an oval around the board, seat 0 at the bottom and the
        /// others clockwise.
        /// </summary>
        public static readonly ReplayerProfile Default = new ReplayerProfile("Default");

        public static List<ReplayerProfile> AvailableProfiles { get; } = new List<ReplayerProfile> { Default };

        /// <summary>
        /// The profile last chosen for the room, or the default one.
        /// </summary>
        public static ReplayerProfile GetProfileForRoom(Rooms room)
        {
            string rootDir;
            if (ConfigReplayer.I.ReplayersForRooms != null && ConfigReplayer.I.ReplayersForRooms.TryGetValue(room, out rootDir))
            {
                return AvailableProfiles.FirstOrDefault(x => x.RootDir == rootDir) ?? Default;
            }

            return Default;
        }

        public ReplayerProfile(string rootDir)
        {
            RootDir = rootDir;
        }

        public string RootDir { get; }

        /// <summary>
        /// Chip denominations, from the smallest.
        /// </summary>
        public List<ReplayerChip> Chips { get; set; } = new List<ReplayerChip>
        {
            new ReplayerChip(0.01, "#FFB0BEC5", "#FF37474F"),
            new ReplayerChip(0.05, "#FFF48FB1", "#FFFFFFFF"),
            new ReplayerChip(0.25, "#FF4FC3F7", "#FFFFFFFF"),
            new ReplayerChip(1, "#FFF5F5F5", "#FF1565C0"),
            new ReplayerChip(5, "#FFD32F2F", "#FFFFFFFF"),
            new ReplayerChip(25, "#FF2E7D32", "#FFFFFFFF"),
            new ReplayerChip(100, "#FF212121", "#FFFFFFFF"),
            new ReplayerChip(500, "#FF6A1B9A", "#FFFFFFFF"),
            new ReplayerChip(1000, "#FFFFC107", "#FF5D4037"),
            new ReplayerChip(5000, "#FFEF6C00", "#FFFFFFFF"),
            new ReplayerChip(25000, "#FF00897B", "#FFFFFFFF"),
            new ReplayerChip(100000, "#FF795548", "#FFFFD54F")
        };

        public int MaxChipHeapsInPot { get; set; } = 6;

        public int MaxChipHeapsInBet { get; set; } = 3;

        public int MaxChipsInHeap { get; set; } = 10;

        public double ChipWidth { get; set; } = 0.025;

        public double ColorMarkerWidth { get; set; } = 0.012;

        public double SeatWidth { get; set; } = 0.15;

        public double SeatHeight { get; set; } = 0.09;

        public double BoardCardWidth { get; set; } = 0.06;

        public double HiddenHoldemCardWidth { get; set; } = 0.035;

        public double VisibleHoldemCardWidth { get; set; } = 0.045;

        public double NicknameFontSize { get; set; } = 14;

        public double StacksizeFontSize { get; set; } = 14;

        public string StacksizeForeground { get; set; } = "#FFFFD54F";

        /// <summary>
        /// Top-left corner of the five board cards, centred on the table.
        /// </summary>
        public Point BoardTopLeftCorner => new Point(TableCenter.X - 2.6 * BoardCardWidth, TableCenter.Y - BoardCardWidth * CardHeightRatio / 2);

        /// <summary>
        /// The pot amount, above the board.
        /// </summary>
        public Point PotTopLeftCorner => new Point(TableCenter.X - 0.05, BoardTopLeftCorner.Y - 0.07);

        /// <summary>
        /// The pot chips, under the board; bets fly here when a street ends.
        /// </summary>
        public Point PotChipsStartPoint => new Point(TableCenter.X - ChipWidth / 2, BoardTopLeftCorner.Y + BoardCardWidth * CardHeightRatio + 0.06);

        /// <summary>
        /// A card's height as a fraction of the replayer height per unit of card width.
        /// </summary>
        private static double CardHeightRatio => DataView.CardView.HeightToWidthRatio / LayoutAspectRatio;

        /// <summary>
        /// The layout of the zero-based seat at a table of tableSize seats; null when the seat
        /// is not on that table.
        /// </summary>
        public ReplayerProfileSeatData GetSeatData(int seatNmb, int tableSize)
        {
            if (tableSize <= 0 || seatNmb < 0 || seatNmb >= tableSize)
                return null;

            List<ReplayerProfileSeatData> seats;
            lock (_seatsByTableSize)
            {
                if (!_seatsByTableSize.TryGetValue(tableSize, out seats))
                {
                    seats = Enumerable.Range(0, tableSize).Select(x => CreateSeatData(x, tableSize)).ToList();
                    _seatsByTableSize.Add(tableSize, seats);
                }
            }

            return seats[seatNmb];
        }

        private ReplayerProfileSeatData CreateSeatData(int seatNmb, int tableSize)
        {
            // Seat 0 at the bottom (angle 90° with y going down), the others clockwise.
            var angle = Math.PI / 2 + 2 * Math.PI * seatNmb / tableSize;
            var center = new Point(TableCenter.X + SeatsRadiusX * Math.Cos(angle), TableCenter.Y + SeatsRadiusY * Math.Sin(angle));
            var seatTopLeft = new Point(center.X - SeatWidth / 2, center.Y - SeatHeight / 2);

            // From the seat towards the table centre.
            var toCenter = new Vector(TableCenter.X - center.X, TableCenter.Y - center.Y);
            var across = new Vector(-toCenter.Y, toCenter.X);
            across.Normalize();

            var shownHeight = VisibleHoldemCardWidth * CardHeightRatio;
            var hiddenHeight = HiddenHoldemCardWidth * CardHeightRatio;
            var shownTop = seatTopLeft.Y - shownHeight * 0.75;
            var hiddenTop = seatTopLeft.Y - hiddenHeight * 0.75;

            return new ReplayerProfileSeatData
            {
                SeatPosition = seatTopLeft,

                HiddenHoldemCard1 = new Point(center.X - HiddenHoldemCardWidth * 0.9, hiddenTop),
                HiddenHoldemCard2 = new Point(center.X - HiddenHoldemCardWidth * 0.1, hiddenTop),

                HiddenOmahaCard1 = new Point(center.X - HiddenHoldemCardWidth * 1.4, hiddenTop),
                HiddenOmahaCard2 = new Point(center.X - HiddenHoldemCardWidth * 0.8, hiddenTop),
                HiddenOmahaCard3 = new Point(center.X - HiddenHoldemCardWidth * 0.2, hiddenTop),
                HiddenOmahaCard4 = new Point(center.X + HiddenHoldemCardWidth * 0.4, hiddenTop),

                ShownHoldemCard1 = new Point(center.X - VisibleHoldemCardWidth * 1.02, shownTop),
                ShownHoldemCard2 = new Point(center.X + VisibleHoldemCardWidth * 0.02, shownTop),

                ShownOmahaCard1 = new Point(center.X - VisibleHoldemCardWidth * 1.6, shownTop),
                ShownOmahaCard2 = new Point(center.X - VisibleHoldemCardWidth * 0.9, shownTop),
                ShownOmahaCard3 = new Point(center.X - VisibleHoldemCardWidth * 0.2, shownTop),
                ShownOmahaCard4 = new Point(center.X + VisibleHoldemCardWidth * 0.5, shownTop),

                DealerChipPosition = center + toCenter * 0.3 + across * 0.04,
                ChipsLeftBottomCorner = center + toCenter * 0.45,
                ColorMarkerTopLeft = new Point(seatTopLeft.X - ColorMarkerWidth - 0.005, seatTopLeft.Y)
            };
        }

        public override string ToString()
        {
            return RootDir;
        }
    }
}
