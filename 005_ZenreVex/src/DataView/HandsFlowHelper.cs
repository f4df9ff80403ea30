/*
 * Estimates play time and the average number of simultaneous tables from hand timestamps in the
 * order given. Gaps between consecutive hands are summed, and any gap of MinInactiveInterval (360
 * s) or more is dropped as a break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	public class HandsFlowHelper
	{
		public static TimeSpan MinInactiveInterval = TimeSpan.FromSeconds(360);
		public static TimeSpan MaxHandInterval = TimeSpan.FromSeconds(240);

		public static double GetAveragePlayedTables(IEnumerable<ReportHandData> handGraphDatas, out TimeSpan timePlayed)
		{
			var dict = new Dictionary<int, DateTime>();
			timePlayed = new TimeSpan();
			var timePlayedSum = new TimeSpan();
			DateTime? lastDate = null;

			foreach (var handGraphData in handGraphDatas)
			{
				dict.AddOrSet(handGraphData.TableNameMask, handGraphData.Date);

				if (!lastDate.HasValue)
				{
					lastDate = handGraphData.Date;
				}
				else
				{
					var span = handGraphData.Date - lastDate.Value;

					if (span < MinInactiveInterval)
					{
						timePlayed += span;
						// Each active gap is weighted by the number of tables whose latest hand is
						// under 240 s before this one, its own table included; two tables' hands
						// 60 s apart add 60 s to timePlayed and 120 s to the sum.
						timePlayedSum += span.Multiply(Math.Max(1, dict.Values.Count(x => handGraphData.Date - x < MaxHandInterval)));
					}
					lastDate = handGraphData.Date;
				}
			}

			// Weighted time over raw time gives the average table count, 2.0 in that example; with
			// no active gap this is 0/0, which yields NaN.
			return timePlayedSum.Ticks / (double)timePlayed.Ticks;
		}

		public static TimeSpan GetTimePlayed(IEnumerable<DateTime> dates)
		{
			var timePlayed = new TimeSpan();
			DateTime? lastDate = null;
			foreach (var date in dates)
			{
				if (!lastDate.HasValue)
				{
					lastDate = date;
				}
				else
				{
					var span = date - lastDate;
					if (span < MinInactiveInterval)
					{
						timePlayed += span.Value;
					}
					lastDate = date;
				}
			}

			return timePlayed;
		}
	}
}
