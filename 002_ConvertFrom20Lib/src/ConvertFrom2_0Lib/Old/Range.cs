using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	[Serializable]
	[ProtoContract]
	public partial class Range : IEquatable<Range>
	{
		/// <summary>
		/// IsRequired makes protobuf-net always write Left, even when it is 0.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public double Left;
		[ProtoMember(2)]
		public double Right;

		/// <summary>
		/// Initializes a new instance of the <see cref="Range"/> class.
		/// </summary>
		public Range()
		{
		}

		/// <summary>
		/// Gets 0-infinity range.
		/// </summary>
		///
		/// <value>
		/// The zero to infinity.
		/// </value>
		public static Range ZeroToInf
		{
			// A new instance on each call, so callers may change it without affecting others;
			// double.MaxValue stands for the open upper end.
			get { return new Range(0, double.MaxValue); }
		}

		/// <summary>
		/// Compares this instance with another range for equality.
		/// </summary>
		///
		/// <param name="other">
		/// The range to compare to.
		/// </param>
		///
		/// <returns>
		/// True if this instance is equal to <paramref name="other"/>, false if not.
		/// </returns>
		public bool Equals(Range other)
		{
			if (ReferenceEquals(other, null))
				return false;

			// Both ends must differ by less than 0.0001. GetHashCode is not overridden here, so
			// hashing may not agree with this equality.
			return Math.Abs(other.Left - Left) < 0.0001 && Math.Abs(other.Right - Right) < 0.0001;
		}
	}
}
