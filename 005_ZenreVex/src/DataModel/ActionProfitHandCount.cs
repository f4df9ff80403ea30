/*
 * Accumulates profit and hand count, chaining through Increment, and derives the per-hand average
 * on demand.
 */
#region using

using System.Runtime.CompilerServices;

#endregion



namespace ZenreVex.DataModel
{
	public class ActionProfitHandCount
	{
		public double TotalActionProfit;

		public int HandsCount;

		public double ActionProfitAverage
		{
			// With zero hands the division yields NaN or infinity, not an exception.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.TotalActionProfit / this.HandsCount; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionProfitHandCount Increment(double actionProfit)
		{
			this.TotalActionProfit += actionProfit;
			this.HandsCount++;

			return this;
		}
	}
}
