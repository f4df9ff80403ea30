/*
 * Holds a table window with its telemetry and its open and close times. WasOpened checks whether a
 * moment falls in that span with a 10 ms margin at each end, and a default ClosedDate counts as
 * still open.
 */
using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public class PlayedTableData
    {
        public IntPtr Hwnd;
        
        public TableTelemetryData TelemetryData;

        public DateTime OpenedDate;
        
        public DateTime ClosedDate;

        public bool WasOpened(DateTime dateTime)
        {
            if (OpenedDate.AddMilliseconds(10) <= dateTime && (ClosedDate == default(DateTime) || dateTime  < ClosedDate.AddMilliseconds(-10)) )
                return true;
            return false;
        }
    }
}
