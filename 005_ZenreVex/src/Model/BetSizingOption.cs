/*
 * Describes one bet-sizing choice as a protobuf-serializable record, with chainable setters that
 * change the instance in place and return it. SetInBB and SetToPrevAction also clear ToPot, so the
 * order of chained calls decides ToPot's final value. Equals compares the fields one by one.
 * GetKey reduces the option to its action type and hand stage.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class BetSizingOption : IEquatable<BetSizingOption>
    {
        [ProtoMember(1)] public int IdShort;

        [ProtoMember(2)] public string Description;

        /// <summary>
        /// IsRequired makes protobuf-net write ActionType even when it holds its default value.
        /// </summary>
        [ProtoMember(3, IsRequired = true)] public ActionTypes ActionType;

        [ProtoMember(5, IsRequired = true)] public HandStage HandStage;

        [ProtoMember(6)] public Range AmountRange;

        [ProtoMember(7, IsRequired = true)] public bool ToPot;

        [ProtoMember(8)] public bool InBB;

        [ProtoMember(9)] public bool ToPrevAction;

        [ProtoMember(10)] public Range StacksizeToXRange;

        [ProtoMember(11)] public bool IsAllin;

        [ProtoMember(12)] public bool NotAllin;

        [ProtoMember(13)] public bool InM;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption WithAmountRange(double left, double right)
        {
            AmountRange = new Range(left, right);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption SetInBB(bool value = true)
        {
            // ToPot is turned off even when value is false, so SetInBB(false) leaves both flags
            // false.
            ToPot = false;
            InBB = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption SetToPrevAction(bool value = true)
        {
            ToPot = false;
            ToPrevAction = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOption WithStackToPrevAction(double from, double to)
        {
            // Unlike SetToPrevAction, this sets ToPrevAction but leaves ToPot as it was.
            ToPrevAction = true;
            StacksizeToXRange = new Range(from, to);
            return this;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(BetSizingOption other)
        {
            // Both Range fields are compared through their own Equals; the first mismatch returns
            // false.
            if (other.IdShort != IdShort ||
                other.Description != Description ||
                other.ActionType != ActionType ||
                other.HandStage != HandStage ||
                other.InBB != InBB ||
                other.ToPrevAction != ToPrevAction ||
                !other.StacksizeToXRange.Equals(StacksizeToXRange) ||
                other.IsAllin != IsAllin ||
                !other.AmountRange.Equals(AmountRange) ||
                other.ToPot != ToPot)
            {
                return false;
            }

            return other.NotAllin == NotAllin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingOptionKey GetKey()
        {
            // Only ActionType and HandStage are copied, so options that differ only in amounts or
            // flags produce keys with the same values.
            var key = new BetSizingOptionKey();

            key.ActionType = ActionType;
            key.HandStage = HandStage;

            return key;
        }
    }
}
