/*
 * Groups report hand data by room, using the room value itself as the group key.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class RoomsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Room;
        }
    }
}
