/*
 * Integer rectangle value type with an origin, a size, and right and bottom edges computed from
 * them.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
	/// <summary>
	/// Being a struct, each copy is independent. With no Equals override, equality falls back to
	/// ValueType's field-by-field comparison.
	/// </summary>
	public struct IntRect
	{
		private int x;

		private int y;

		private int width;

		private int height;

		public int X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => x;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => x = value;
		}

		public int Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => y;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => y = value;
		}

		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => width;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => width = value;
		}

		public int Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => height;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => height = value;
		}

		/// <summary>
		/// Right is computed on each read as x plus width, e.g. x 10 and width 5 give 15. Negative
		/// widths are not checked and place Right left of X.
		/// </summary>
		public int Right
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.x + this.width; }
		}

		/// <summary>
		/// Bottom is y plus height, computed the same way as Right.
		/// </summary>
		public int Bottom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.y + this.height; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntRect(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
