/*
 * Holds four double components for position and size and offers scaling, a text form and a
 * threshold test on their magnitudes.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public partial class DeltaSize
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;

		public DeltaSize(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DeltaSize GetMultiplied(double multiplier)
		{
			// Returns a new instance and leaves this one unchanged. For example, (1,2,3,4) times 2
			// gives (2,4,6,8).
			return new DeltaSize(this.X * multiplier, this.Y * multiplier, this.Width * multiplier, this.Height * multiplier);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("{0},{1}; {2},{3}", this.X, this.Y, this.Width, this.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsBiggerThan(double delta)
		{
			// Returns true as soon as any component's absolute value reaches delta, and the test
			// is inclusive. X = -3 with delta 3 is true. With a delta of zero or less, any non-NaN
			// values pass.
			double num = Math.Abs(this.X);
			if (num >= delta)
			{
				return true;
			}
			double num2 = Math.Abs(this.Y);
			if (num2 >= delta)
			{
				return true;
			}
			double num3 = Math.Abs(this.Width);
			if (num3 >= delta)
			{
				return true;
			}
			double num4 = Math.Abs(this.Height);
			return num4 >= delta;
		}
	}
}
