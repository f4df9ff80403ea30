/*
 * Assigns each hand to a stack-size bucket by dividing its InitialStackSize by BBAmount and
 * returning the first range in StacksizeRanges that contains the result; the static constructor
 * builds one ascending preset bucket list for cash reports and one for tourney reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using System.Data;

namespace ZenreVex.DataView.Reports.Policies
{
	public class StackSizesReportPolicy : IReportGroupPolicy
	{
		public List<Common.Range> StacksizeRanges;

		public static List<Common.Range> CashReportStacksizes;
		public static List<Common.Range> TourneysReportStacksizes;

		static StackSizesReportPolicy()
		{
			CashReportStacksizes = new List<Common.Range>()
			{
				new Common.Range(0, 20),
				new Common.Range(20, 40),
				new Common.Range(40, 80),
				new Common.Range(80, 120),
				new Common.Range(120, 200),
				new Common.Range(200, 300),
				new Common.Range(300, double.PositiveInfinity)
			};

			TourneysReportStacksizes = new List<Common.Range>()
			{
				new Common.Range(0, 10),
				new Common.Range(10, 15),
				new Common.Range(15, 25),
				new Common.Range(25, 40),
				new Common.Range(40, 70),
				new Common.Range(70, 100),
				new Common.Range(100, double.PositiveInfinity)
			};

		}

		public StackSizesReportPolicy(List<Common.Range> stacksizeRanges)
		{
			this.StacksizeRanges = stacksizeRanges;
		}

		public object GetGroup(ZenreVex.DataModel.ReportHandData reportHandData)
		{
			// For example, 3000 / 100 = 30 lands in the cash bucket (20, 40). A value on a shared
			// edge such as 20 goes to the first matching range in list order, and null comes back
			// when no range matches.
			return StacksizeRanges.FirstOrDefault(x => x.Contains((double)reportHandData.InitialStackSize / (double)reportHandData.BBAmount, 0.00001));
		}
	}
}
