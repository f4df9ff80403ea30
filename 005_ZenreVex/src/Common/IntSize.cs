/*
 * Mutable pair of integer width and height in a reference type, with both fields starting at zero.
 */
namespace ZenreVex.Common
{
	public class IntSize
	{
		public int Width;
		public int Height;
	}
}
