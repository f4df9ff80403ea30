using System;
using System.Globalization;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Closed interval [Left, Right] of values such as stack sizes or player counts; an open end is
    /// an infinity. A new Range is 0 to +infinity, meaning "no restriction". Ends are compared with
    /// a tolerance of 0.0001. Name, FromVal and ToVal describe the range for editors (its name and
    /// the span an editor offers) and are not stored.
    /// </summary>
    [Serializable]
    [ProtoContract(SkipConstructor = true)]
    public class Range : IEquatable<Range>
    {
        private const double Tolerance = 0.0001;

        /// <summary>
        /// IsRequired makes protobuf-net always write Left and Right, even when 0, so a stored 0
        /// overwrites an owner's initial range when the value is merged into it on load.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double Left;

        [ProtoMember(2, IsRequired = true)]
        public double Right = double.PositiveInfinity;

        public string Name;

        public double FromVal;

        public double ToVal;

        public Range()
        {
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// A new instance on each call, so callers may change it.
        /// </summary>
        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        /// <summary>
        /// One shared instance, for comparisons only; it must not be changed.
        /// </summary>
        public static readonly Range ZeroToInfInstance = new Range(0, double.PositiveInfinity);

        public static Range ZeroTo100 => new Range(0, 100);

        public static readonly Range ZeroTo100Instance = new Range(0, 100);

        public static Range Default => ZeroToInf;

        public static Range Infinite => new Range(double.NegativeInfinity, double.PositiveInfinity);

        /// <summary>
        /// Player counts at a table of up to nine seats.
        /// </summary>
        public static Range Player9 => new Range(2, 9);

        public static Range FromPoint(double point)
        {
            return new Range(point, point);
        }

        /// <summary>
        /// From zero to an open right end (an old file's double.MaxValue counts as open).
        /// </summary>
        public bool IsZeroToInf => Math.Abs(Left) < Tolerance && IsInfinite(Right);

        /// <summary>
        /// True when the range takes in every count from 2 to 10 players, so it does not narrow a
        /// player count.
        /// </summary>
        public bool IsFrom2To10 => Left <= 2 + Tolerance && Right >= 10 - Tolerance;

        public bool IsAlmostPoint => AreEqual(Left, Right);

        public double Width => Right - Left;

        public bool Contains(double value, double deviation = 0)
        {
            return Left - deviation <= value && value <= Right + deviation;
        }

        /// <summary>
        /// True when other lies within this range.
        /// </summary>
        public bool Contains(Range other, double deviation = 0)
        {
            return Left - deviation <= other.Left && other.Right <= Right + deviation;
        }

        /// <summary>
        /// True when this range covers other completely, e.g. [0, 10] overlaps [2, 5].
        /// </summary>
        public bool Overlaps(Range other, double deviation = 0)
        {
            return Contains(other, deviation);
        }

        /// <summary>
        /// True when other covers this range completely.
        /// </summary>
        public bool IsOverlappedBy(Range other, double deviation = 0)
        {
            return other.Overlaps(this, deviation);
        }

        /// <summary>
        /// True when the two ranges have a point in common (widened by deviation).
        /// </summary>
        public bool Intersect(Range other, double deviation = 0)
        {
            return Left <= other.Right + deviation && other.Left <= Right + deviation;
        }

        public Range Divide(double divider)
        {
            return new Range(Left / divider, Right / divider);
        }

        public Range Clone()
        {
            return new Range(Left, Right) { Name = Name, FromVal = FromVal, ToVal = ToVal };
        }

        public bool Equals(Range other)
        {
            if (ReferenceEquals(other, null))
                return false;

            return AreEqual(Left, other.Left) && AreEqual(Right, other.Right);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range);
        }

        /// <summary>
        /// Rounded to the tolerance, so ranges that are equal nearly always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (Math.Round(Left / Tolerance).GetHashCode() * 397) ^ Math.Round(Right / Tolerance).GetHashCode();
            }
        }

        /// <summary>
        /// "Left - Right" with the ends rounded to the given digits; open ends show as ∞.
        /// </summary>
        public string ToStringRounded(int digits = 2)
        {
            return Format(Left, digits) + " - " + Format(Right, digits);
        }

        /// <summary>
        /// Null for a range without restriction, else the title followed by the rounded range.
        /// </summary>
        public string GetDescription(string title, int digits)
        {
            return IsZeroToInf ? null : title + ": " + ToStringRounded(digits);
        }

        public override string ToString()
        {
            return ToStringRounded();
        }

        private static bool AreEqual(double a, double b)
        {
            return a.Equals(b) || Math.Abs(a - b) < Tolerance;
        }

        private static bool IsInfinite(double value)
        {
            return double.IsPositiveInfinity(value) || value >= double.MaxValue;
        }

        private static string Format(double value, int digits)
        {
            if (double.IsPositiveInfinity(value) || value >= double.MaxValue)
                return "∞";
            if (double.IsNegativeInfinity(value) || value <= double.MinValue)
                return "-∞";

            return Math.Round(value, digits).ToString(CultureInfo.CurrentCulture);
        }
    }
}
