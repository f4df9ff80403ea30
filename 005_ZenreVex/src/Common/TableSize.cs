/*
 * Row and column counts stored as protobuf members 1 and 2, compared by value through
 * IEquatable<TableSize>. Object.Equals and GetHashCode are not overridden, so calls through object
 * and hashed collections compare references. The constructor takes columns before rows, the
 * reverse of the member numbering.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
#pragma warning disable CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
#pragma warning disable CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    [Serializable]
    [ProtoContract]
	public class TableSize : IEquatable<TableSize>
	{
		private int rows;

		private int columns;

		[ProtoMember(1)]
		public int Rows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => rows;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => rows = value;
		}

		[ProtoMember(2)]
		public int Columns
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => columns;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => columns = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableSize()
		{
		}

		/// <summary>
		/// Columns come first, so new TableSize(3, 2) has 3 columns and 2 rows.
		/// </summary>
		public TableSize(int columns, int rows)
		{
			this.columns = columns;
			this.rows = rows;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(TableSize other)
		{
			// The object cast makes this a plain reference null check that bypasses any
			// user-defined operator. Null gives false.
			if ((object)other == null)
			{
				return false;
			}
			return other.Rows == this.Rows && other.Columns == this.Columns;
		}
	}
#pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
#pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
}
