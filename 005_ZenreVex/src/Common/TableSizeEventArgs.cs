/*
 * Event argument that passes a TableSize through a public field, which starts as null.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public class TableSizeEventArgs : EventArgs
	{
		public TableSize TableSize;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableSizeEventArgs()
		{
		}
	}
}
