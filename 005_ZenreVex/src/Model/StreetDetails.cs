using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Conditions on the start of a street: how many players see it and the pot (in big blinds)
    /// at that moment. A null range sets no condition.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public Range InitialPlayersCountRange;

        [ProtoMember(2)]
        public Range InitialPotRange;

        /// <summary>
        /// Default when neither range narrows anything: 2 to 10 (or more) players and a pot from 0
        /// to infinity.
        /// </summary>
        public bool IsDefault()
        {
            return (InitialPlayersCountRange == null || InitialPlayersCountRange.IsFrom2To10)
                && (InitialPotRange == null || InitialPotRange.IsZeroToInf);
        }

        /// <summary>
        /// One line per range that sets a condition.
        /// </summary>
        public string GetDescription()
        {
            var lines = new List<string>();
            if (InitialPlayersCountRange != null && !InitialPlayersCountRange.IsFrom2To10)
                lines.Add("Players: " + InitialPlayersCountRange.ToStringRounded(0));
            if (InitialPotRange != null && !InitialPotRange.IsZeroToInf)
                lines.Add("Initial pot: " + InitialPotRange.ToStringRounded());

            return string.Join("\n", lines);
        }

        /// <summary>
        /// Both ask for the same players count and pot.
        /// </summary>
        public bool Alternative(StreetDetails other)
        {
            if (other == null)
                return IsDefault();

            return Equals(InitialPlayersCountRange ?? new Range(2, 10), other.InitialPlayersCountRange ?? new Range(2, 10))
                && Equals(InitialPotRange ?? Range.ZeroToInf, other.InitialPotRange ?? Range.ZeroToInf);
        }

        /// <summary>
        /// This street condition accepts every street start that other accepts.
        /// </summary>
        public bool Overlaps(StreetDetails other)
        {
            var playersRange = InitialPlayersCountRange ?? new Range(2, double.PositiveInfinity);
            var potRange = InitialPotRange ?? Range.ZeroToInf;

            return playersRange.Overlaps(other?.InitialPlayersCountRange ?? new Range(2, double.PositiveInfinity), 1e-05)
                && potRange.Overlaps(other?.InitialPotRange ?? Range.ZeroToInf, 1e-05);
        }
    }
}
