/*
 * Four edge widths stored as protobuf members 1 to 4. They convert to a WPF Thickness, report
 * their largest edge, and test whether every edge is zero. The class exists alongside Thickness so
 * the values go through protobuf-net attributes.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public partial class SerializableThickness
	{
		[ProtoMember(1)]
		public double Left;
		[ProtoMember(2)]
		public double Top;
		[ProtoMember(3)]
		public double Right;
		[ProtoMember(4)]
		public double Bottom;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SerializableThickness()
		{
		}

		public SerializableThickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Uniform constructor, where an edge of 2 gives 2 on every side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SerializableThickness(double edge)
			: this(edge, edge, edge, edge)
		{
		}

		/// <summary>
		/// For example, left 1, top 4, right 2 and bottom 3 give 4.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double MaxEdgeValue()
		{
			return Math.Max(Math.Max(Left, Top), Math.Max(Right, Bottom));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Thickness ToThickness()
		{
			return new Thickness(Left, Top, Right, Bottom);
		}

		/// <summary>
		/// True only when all four edges are exactly zero. Negative zero counts as zero, but NaN
		/// does not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDefault()
		{
			if (Left != 0 || Right != 0 || Top != 0) return false;
			return Bottom == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Order is left, top, right, bottom, and the numbers format with the current culture.
			return string.Format("{0},{1},{2},{3}", Left, Top, Right, Bottom);
		}
	}
}
