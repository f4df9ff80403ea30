namespace ConvertFrom2_0Lib.Old
{
	public partial class Range
	{
		public Range(double left, double right)
		{
			Left = left;
			Right = right;
		}
	}
}
