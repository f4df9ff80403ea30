using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaLiaLive
{
    /// <summary>
    /// Table, stakes and seats of a live hand at its start. RoomId is the room's number in the
    /// application's room list.
    /// </summary>
    public class StartHandLive
    {
        public int RoomId;
        public int TableSize;
        public double Ante;
        public double BBAmount;
        public double SBAmount;
        public double Straddle;
        public DateTime Date;
        public long GameNumber;
        public string TableName;
        public Currency Currency;
        public bool IsTourney;
        public bool IsOmaha;
        public bool IsLimit;
        public bool IsZoom;
        public bool IsCap;
        public bool IsPotLimit;
        public List<PlayerSeatInfoLive> Seats = new List<PlayerSeatInfoLive>();

        /// <summary>
        /// Values at or below 0.001 count as no straddle.
        /// </summary>
        public bool HasStraddle => Straddle > 0.001;

        public int GetDealerSeatNmb()
        {
            return GetSeat(x => x.IsDealer, "dealer").SeatNmb;
        }

        public PlayerSeatInfoLive GetSmallBlind()
        {
            return GetSeat(x => x.PostedSmallBlind, "small blind");
        }

        public PlayerSeatInfoLive GetBigBlind()
        {
            return GetSeat(x => x.PostedBigBlind, "big blind");
        }

        public PlayerSeatInfoLive GetStraddlePoster()
        {
            return GetSeat(x => x.PostedStraddle, "straddle");
        }

        public PlayerSeatInfoLive FindSeat(int seatNmb)
        {
            return Seats.FirstOrDefault(x => x.SeatNmb == seatNmb);
        }

        /// <summary>
        /// Throws when nobody sits on the seat.
        /// </summary>
        public string GetNickname(int seatNmb)
        {
            PlayerSeatInfoLive seat = FindSeat(seatNmb);
            if (seat == null)
                throw new InvalidOperationException($"Player on seat {seatNmb} not found in hand #{GameNumber}");
            return seat.Nickname;
        }

        private PlayerSeatInfoLive GetSeat(Func<PlayerSeatInfoLive, bool> predicate, string what)
        {
            PlayerSeatInfoLive seat = Seats.FirstOrDefault(predicate);
            if (seat == null)
                throw new InvalidOperationException($"No {what} found in hand #{GameNumber}");
            return seat;
        }
    }
}
