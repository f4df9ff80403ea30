using System;
using ZenreVex.Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PreflopRangeGroup
    {
        /// <summary>
        /// Префлоп фильтр либо содержит false, что означает отсутствие совпадений
        /// По данному индексу (например, чтобы узнать, соответствует ли 6s5h - нужно узнать этот индекс)
        /// Либо true, что означает полное включение руки.
        /// </summary>
        [ProtoMember(1)]
        public bool[] PreflopRange;

        /// <summary>
        /// Имя, если в данной группе.
        /// </summary>
        [ProtoMember(3)]
        public string Name;

        [MethodImpl( MethodImplOptions.NoInlining )]
        public PreflopRangeGroup() { }

        /// <summary>
        /// A named group of the hands listed like "AA,AKs,AKo".
        /// </summary>
        public PreflopRangeGroup(string name, string hands)
        {
            Name = name;
            PreflopRange = ZenreVex.Poker.PreflopRangeHelper.ParsePreflopRange(hands);
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public bool HitsHand(int handNumber)
        {
            // empty or nulled
            if (PreflopRange == null) return false;

            // A null range hits nothing. An index at or past the end throws instead of returning
            // false, and a negative index fails on the array access.
            if (PreflopRange.Length <= handNumber) throw new InvalidOperationException($"HandNumber {handNumber} out of PreflopRange array with length {PreflopRange.Length}");

            return PreflopRange[handNumber];
        }
    }


}
